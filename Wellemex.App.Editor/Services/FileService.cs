/*
 * Writes a sequence of strings to a file as UTF-8 text, one line per string, replacing any
 * existing file.
 */
using Wellemex.App.Editor.Contracts;
using System.Collections.Generic;
using System.Windows.Controls;
using System.IO;
using System.Text;
using System.Linq;

namespace Wellemex.App.Editor.Services
{
    public class FileService : IFileService
    {
        public void Save(string path, IEnumerable<string> points)
        {
            // Enumerates the input once before writing.
            var lines = points.ToList();
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }
    }
}

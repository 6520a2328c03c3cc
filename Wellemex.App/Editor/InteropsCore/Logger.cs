/*
 * File logger that writes the given file name, such as server.log, inside a fixed subfolder of
 * local application data.
 */
using System;
using System.IO;

namespace Wellemex.App.Editor.InteropsCore
{
    public class Logger : FileLogger
    {
        public Logger(string logFileName) : base(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Wellemex\Editores", logFileName)) { }
    }
}

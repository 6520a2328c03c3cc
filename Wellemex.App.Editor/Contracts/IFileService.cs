/*
 * Declares a single call that saves a sequence of point strings to a path.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using System.Collections.Generic;

namespace Wellemex.App.Editor.Contracts
{
    public interface IFileService
    {
        void Save(string path, IEnumerable<string> points);
    }
}

/*
 * Declares handling of the current TRS document, mirroring the load, clear and save calls of
 * ILnsService, plus one call that takes a canvas and returns layer names.
 */
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ITrsService
    {
        Subject<TrsDocument> Current { get; }
        bool HasDocument { get; }

        TrsDocument GetCurrent();
        string GetCurrentPath();
        bool SetCurrent(string filename);
        void Clear();
        bool SaveCurrent(string filepath);
        IEnumerable<string> CreateAllBreaklineLayers(ICadCanvas cadCanvas);
    }
}

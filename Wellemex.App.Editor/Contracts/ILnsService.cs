/*
 * Declares handling of the current LNS document: loading, storing, clearing and saving it,
 * publishing it through a Subject, and two calls that take a canvas and return layer names or
 * highlighted coordinates.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ILnsService
    {
        Subject<System.Reactive.Unit> CancelLnsLoadRequest { get; }
        Subject<LnsDocument> Current { get; }
        bool HasDocument { get; }
        bool CurrentIsBeingRendered { get; }
        bool CurrentIsBeingRead { get; }

        string GetCurrentPath();
        /// <summary>
        /// Begin and End pairs sit beside the CurrentIsBeingRendered and CurrentIsBeingRead flags.
        /// </summary>
        void BeginRendering();
        void EndRendering();
        void BeginLnsRead();
        void EndLnsRead();
        LnsDocument GetCurrent();
        void SetCurrent(LnsDocument lns);
        /// <summary>
        /// The string overload returns a bool, the document overload nothing.
        /// </summary>
        bool SetCurrent(string filename);
        void Clear();
        bool SaveCurrent(string filepath);
        IEnumerable<string> SetBreakLineIntersectionsFromCurrent(ICadCanvas cadCanvas);
        IEnumerable<CadHighlightedCoordinates2d> HighlightSingularPoints(ICadCanvas cadCanvas);
    }
}

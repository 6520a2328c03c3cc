/*
 * Declares a contract that takes item and container heights and publishes an integer through the
 * AvailablePositions Subject.
 */
using System;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface IAvailablePositions
    {
        Subject<int> AvailablePositions { get; }
        void SetItemHeight(Double height);
        void SetContainerHeight(Double height);
    }
}

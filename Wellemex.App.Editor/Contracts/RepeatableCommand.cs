/*
 * Stores a named Action so it can be run again later through Execute.
 */
using System;
using System.ComponentModel;
using System.Runtime;
using Wellemex.Cad;
using Wellemex.App.Editor.Cad;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Wpf.Controls;
using Wellemex.Wrappers.Formats;
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;

namespace Wellemex.App.Editor.Contracts
{
    public class RepeatableCommand
    {
        public string Name { get; }

        private readonly Action _executionLogic;

        public RepeatableCommand(string name, Action executionLogic)
        {
            Name = name;
            _executionLogic = executionLogic;
        }

        /// <summary>
        /// Internal, so only this assembly can run it; a null action passed to the constructor
        /// throws here, not at construction.
        /// </summary>
        internal void Execute()
        {
            _executionLogic.Invoke();
        }
    }
}

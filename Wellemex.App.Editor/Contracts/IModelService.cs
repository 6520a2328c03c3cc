/*
 * Declares the list of open models: loading, importing, saving, adding and removing them, with the
 * list published through a Subject and closing routed through an interaction that returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using ReactiveUI;

namespace Wellemex.App.Editor.Contracts
{
    public interface IModelService
    {
        Subject<IEnumerable<NativeModel>> Models { get; }
        Interaction<IEnumerable<NativeModel>, bool> CloseRequestInteraction { get; }

        /// <summary>
        /// T must derive from NativeModel and have a public parameterless constructor.
        /// </summary>
        T Load<T>(string file, bool readOnly = false) where T : NativeModel, new();
        bool ImportModelFile(string sourceFilePath, string modelFilePath);
        bool Save(NativeModel model);
        bool Save(NativeModel model, string filename);
        int Count();
        void Add(NativeModel model);
        IObservable<bool> Remove(NativeModel model);
        void Clear();
        bool SetSaveLogFile(string logFilePath, bool onlyLastSave);
        IObservable<IEnumerable<NativeModel>> GetModels();
        IEnumerable<NativeModel> GetModelsSync();
        IObservable<bool> RequestClose(params NativeModel[] models);
    }
}

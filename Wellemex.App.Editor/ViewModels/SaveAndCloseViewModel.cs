/*
 * Lists the open models with unsaved changes for a close dialog, and lets the user either save the
 * selected ones and close, or cancel. The constructor subscribes to the model service, and each
 * emission rebuilds _models and ClosingProfiles. Either command ends that subscription before
 * acting, then raises Close or CancelClose for the view to handle.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.ViewModels
{
    public class ClosingProfile : ReactiveObject
    {
        /// <summary>
        /// Plain property used as the key that links a profile to its model in SaveAndClose.
        /// </summary>
        public string FileName { get; set; }
        [Reactive]
        public string Name { get; set; }

        [Reactive]
        public bool IsSelected { get; set; }

        public ClosingProfile(NativeModel model)
        {
            FileName = model.FileName;
            // Name drops the last extension, e.g. "plan.v2.dwg" gives "plan.v2"; a name without
            // '.' stays whole.
            Name = System.IO.Path.GetFileNameWithoutExtension(model.FileName);
            // Every model starts selected, so all are saved unless the user clears them.
            IsSelected = true;
        }
    }

    public class SaveAndCloseViewModel : ViewModelBase
    {
        public event EventHandler CancelClose;

        public event EventHandler Close;

        private IDisposable Updating;
        private IEnumerable<NativeModel> _models;

        [Reactive]
        public ObservableCollection<ClosingProfile> ClosingProfiles { get; set; }

        public ReactiveCommand<Unit,Unit> SaveAndCloseCommand { get; }

        public ReactiveCommand<Unit,Unit> CancelSaveCommand { get; }


        public SaveAndCloseViewModel() 
        {
            SaveAndCloseCommand = ReactiveCommand.Create(SaveAndClose);
            CancelSaveCommand = ReactiveCommand.Create(CancelAndClose);
            // ModelsUpdater subscribes again on every read, so it is read just once here and kept
            // for disposal.
            Updating = ModelsUpdater;
        }

        /// <summary>
        /// Updates stop first so _models and ClosingProfiles stay fixed during the loop. Every
        /// listed model is removed, and only selected ones are saved before that; one whose save
        /// fails stays open.
        /// </summary>
        private void SaveAndClose()
        {
            Updating?.Dispose();
            foreach (var model in _models)
            {
                // Profiles are built from the same _models list, so each model finds one. FileName
                // equality is ordinal and case-sensitive, and with duplicate names the first
                // profile decides for both.
                if (ClosingProfiles.FirstOrDefault(x => x.FileName.Equals(model.FileName)).IsSelected)
                {
                    // A failed save skips Remove, but Close is still raised after the loop.
                    if (!Services.Model.Save(model)) continue;
                }
                Services.Model.Remove(model);
            }
            OnClose();
        }
        private void CancelAndClose()
        {
            // Models are left untouched; after either command the list no longer refreshes.
            Updating?.Dispose();
            OnCancelClose();
        }

        IDisposable ModelsUpdater => Services.Model.GetModels().Subscribe(models => 
        {

            // ToList snapshots the filter so NeedSave runs once per model per emission.
            _models = models.Where(x => x.NeedSave()).ToList();
            List <ClosingProfile> profiles = _models.Select(p => new ClosingProfile(p)).ToList();
            // A fresh collection on each emission, so selections made before an update are lost.
            ClosingProfiles = new ObservableCollection<ClosingProfile>(profiles);
        });

        protected virtual void OnCancelClose()
        {
            CancelClose?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Keeps at most one loaded TRS document and its file path, and publishes each successful load or
 * clear through the Current subject. Loading disposes any previous document, then checks every
 * profile against a point limit and rejects the file if any profile exceeds it. Notification
 * always reaches subscribers on the WPF dispatcher thread. Callers can read the document directly
 * with GetCurrent or subscribe to Current. It can also turn polylines whose layer names start with
 * "/bl/" into locked CAD layers.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Translations;
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;

namespace Wellemex.App.Editor.Services
{
    public class TrsService : ITrsService, IDisposable
    {
        /// <summary>
        /// Número de puntos máximo que se admite para cargar un perfil
        /// </summary>
        const int MAX_POINTS_SUPPORTED = 10000000;

        /// <summary>
        /// Both fields are volatile because Notify may read the document from the dispatcher thread
        /// while another thread replaces it.
        /// </summary>
        volatile string? _docFilePath;

        volatile TrsDocument? _doc;

        /// <summary>
        /// Current document.
        /// </summary>
        public Subject<TrsDocument?> Current { get; private set; }

        public bool HasDocument => _doc != null;

        public TrsService()
        {
            this.Current = new Subject<TrsDocument?>();
            this.Current.OnNext(null);
        }

        public TrsDocument? GetCurrent()
        {
            return this._doc;
        }

        public string? GetCurrentPath()
        {
            return this._docFilePath;
        }

        /// <summary>
        /// The previous document is released before the new file is tried, so any failure leaves
        /// the service empty. Notify runs only on success.
        /// </summary>
        public bool SetCurrent(string filename)
        {
            _doc?.Dispose();
            _doc = null;
            _docFilePath = null;

            var doc = new TrsDocument();
            if (doc.Load(filename) == false)
            {
                doc.Dispose();
                return false;
            }

            // comprobamos que ninguno de los perfiles de este doc sobrepasa los puntos máximos.
            for (uint i = 0; i < doc.ProfileCount(); i++)
            {
                var keyProfile = doc.Pk(i);
                var profile = doc.Profile(keyProfile);
                // A profile that cannot be read (null) is skipped, not rejected. One oversized
                // profile is enough to discard the whole document after logging the translated
                // message, formatted with the limit.
                if (profile != null && profile.PointCount() > MAX_POINTS_SUPPORTED)
                {
                    var logService = ServicesHandler.GetService<ILogService>();
                    var error = string.Format(TranslationSource.Instance["FilePointCountExceeded"], MAX_POINTS_SUPPORTED);
                    logService.LogError(this, error, true);
                    doc.Dispose();
                    doc = null;
                    return false;
                }
            }

            _doc = doc;
            _docFilePath = filename;
            Notify();
            return true;
        }

        public bool SaveCurrent(string filepath)
        {
            // Returns false when no document is loaded, without touching the file.
            return this._doc != null && _doc.Save(filepath);
        }

        /// <summary>
        /// Disposes and drops the document, then notifies subscribers with null.
        /// </summary>
        public void Clear()
        {
            this._doc?.Dispose();
            this._doc = null;
            Notify();
        }

        /// <summary>
        /// Returns only the names of layers created by this call. For example, a polyline on
        /// "/bl/Road" yields layer "Road" if the canvas has none by that name. Repeated names
        /// across profiles are created once, because the second lookup finds the first layer.
        /// </summary>
        public IEnumerable<string> CreateAllBreaklineLayers(ICadCanvas cadCanvas)
        {
            var addedLayers = new HashSet<string>();
            if (this._doc != null)
            {
                for (uint i = 0; i < this._doc.ProfileCount(); i++)
                {
                    var keyProfile = this._doc.Pk(i);
                    var profile = this._doc.Profile(keyProfile);
                    if (profile != null)
                    {
                        var polyLineCount = profile.PolylinesCount();
                        for (var j = 0; j < polyLineCount; j++)
                        {
                            var poly = profile.Polyline(j);
                            var newLayerName = poly.LayerName;
                            if (newLayerName.StartsWith("/bl/"))
                            {
                                newLayerName = newLayerName.Substring("/bl/".Length);
                                var existingLayer = cadCanvas.GetLayer(newLayerName);
                                if (existingLayer == null)
                                {
                                    var newLayer = cadCanvas.NewLayer(newLayerName);
                                    // New layers take the polyline's colour and cannot be deleted
                                    // or renamed.
                                    newLayer.LayerColor = poly.LayerColor.FromARGB();
                                    newLayer.CanBeDeleted = false;
                                    newLayer.CanBeRenamed = false;
                                    addedLayers.Add(newLayerName);
                                }
                            }
                        }
                    }
                }
            }
            return addedLayers.ToArray();
        }

        private void Notify()
        {
            // On the UI thread subscribers are called synchronously. Otherwise the call is queued
            // and not awaited, so it reads _doc when it runs, which may be a later value.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                this.Current.OnNext(this._doc);
            }
            else
            {
                #pragma warning disable CS4014
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    this.Current.OnNext(this._doc);
                });
                #pragma warning restore CS4014
            }
        }

        #region IDisposable Support

        private bool disposedValue;

        /// <summary>
        /// The disposing flag is not consulted; both the explicit and finalizer paths dispose the
        /// document once, guarded by disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this._doc?.Dispose();
                this._doc = null;

                disposedValue = true;
            }
        }

        ~TrsService()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The document is already released here, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

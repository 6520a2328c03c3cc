using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Translations;
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Holds the current point-cloud profile document (LNS), as TrsService does for cross
    /// sections.
    /// </summary>
    public class LnsService : ILnsService, IDisposable
    {
        /// <summary>
        /// Número de puntos máximo que se admite para cargar un perfil
        /// </summary>
        const int MAX_POINTS_SUPPORTED = 10000000;

        volatile string _docFilePath;

        volatile LnsDocument _doc;

        volatile bool _rendering;

        volatile bool _reading;

        public Subject<Unit> CancelLnsLoadRequest { get; } = new Subject<Unit>();

        /// <summary>
        /// Current document.
        /// </summary>
        public Subject<LnsDocument> Current { get; } = new Subject<LnsDocument>();

        public bool HasDocument => _doc != null;

        public bool CurrentIsBeingRendered => _rendering;

        public bool CurrentIsBeingRead => _reading;

        public string GetCurrentPath() => _docFilePath;

        public LnsDocument GetCurrent() => _doc;

        public void BeginRendering() => _rendering = true;

        public void EndRendering() => _rendering = false;

        public void BeginLnsRead() => _reading = true;

        public void EndLnsRead() => _reading = false;

        /// <summary>
        /// Takes a document already read; the previous one is disposed.
        /// </summary>
        public void SetCurrent(LnsDocument lns)
        {
            if (lns != _doc)
            {
                _doc?.Dispose();
            }
            _doc = lns;
            _docFilePath = null;
            Notify();
        }

        /// <summary>
        /// Reads the file; on failure, or with more points than supported, the current document
        /// stays.
        /// </summary>
        public bool SetCurrent(string filename)
        {
            var doc = new LnsDocument();
            if (!doc.Load(filename))
            {
                doc.Dispose();
                return false;
            }

            if (doc.PointCount() > MAX_POINTS_SUPPORTED)
            {
                var error = string.Format(TranslationSource.Instance["FilePointCountExceeded"], MAX_POINTS_SUPPORTED);
                ServicesHandler.GetService<ILogService>().LogError(this, error, true);
                doc.Dispose();
                return false;
            }

            _doc?.Dispose();
            _doc = doc;
            _docFilePath = filename;
            Notify();
            return true;
        }

        public bool SaveCurrent(string filepath)
        {
            // Returns false when no document is loaded.
            return _doc != null && _doc.Save(filepath);
        }

        public void Clear()
        {
            _doc?.Dispose();
            _doc = null;
            _docFilePath = null;
            Notify();
        }

        /// <summary>
        /// Creates a locked layer, coloured as in the document, for each breakline ("/bl/" prefix)
        /// whose layer the canvas lacks, and returns the names of the layers created.
        /// </summary>
        public IEnumerable<string> SetBreakLineIntersectionsFromCurrent(ICadCanvas cadCanvas)
        {
            var addedLayers = new HashSet<string>();
            var doc = _doc;
            if (doc != null)
            {
                for (var i = 0; i < doc.PolylinesCount(); i++)
                {
                    var poly = doc.Polyline(i);
                    if (poly.LayerName.StartsWith("/bl/"))
                    {
                        var layerName = poly.LayerName.Substring("/bl/".Length);
                        if (cadCanvas.GetLayer(layerName) == null)
                        {
                            var layer = cadCanvas.NewLayer(layerName);
                            layer.LayerColor = poly.LayerColor.FromARGB();
                            layer.CanBeDeleted = false;
                            layer.CanBeRenamed = false;
                            addedLayers.Add(layerName);
                        }
                    }
                }
            }
            return addedLayers.ToArray();
        }

        /// <summary>
        /// Marks the station of each singular point of the document on the canvas.
        /// </summary>
        public IEnumerable<CadHighlightedCoordinates2d> HighlightSingularPoints(ICadCanvas cadCanvas)
        {
            var doc = _doc;
            if (doc == null)
            {
                return new CadHighlightedCoordinates2d[0];
            }

            var marks = Enumerable.Range(0, doc.SingularPointsCount())
                .Select(i => new CadHighlightedCoordinates2d(false, doc.SingularPoint(i)))
                .ToArray();
            foreach (var mark in marks)
            {
                mark.Apply(cadCanvas);
            }
            return marks;
        }

        private void Notify()
        {
            // Listeners always receive Current on the dispatcher thread, as in TrsService.
            if (Application.Current == null || Application.Current.Dispatcher.CheckAccess())
            {
                Current.OnNext(_doc);
            }
            else
            {
                Application.Current.Dispatcher.InvokeAsync(() => Current.OnNext(_doc));
            }
        }

        public void Dispose()
        {
            _doc?.Dispose();
            _doc = null;
        }
    }
}

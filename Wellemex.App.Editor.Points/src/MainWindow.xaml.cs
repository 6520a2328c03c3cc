using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using Wellemex.App.Editor.ContextMenus;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing;
using Wellemex.App.Editor.Printing.Cad.DataProviders;
using Wellemex.App.Editor.Printing.Printers.PDF;
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.Services;
using Wellemex.Apps.Editor.SharedUI;
using Wellemex.Apps.Editor.ViewModels;
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;

namespace Wellemex.App.Editor.Points
{
    /// <summary>
    /// The editor's window: the CAD canvas with its context menus, the shared screens, and the
    /// current LNS or TRS document drawn as points on the "PNT" layer.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private const string PointsLayerName = "PNT";

        private readonly bool _hosted;
        private readonly ProgressNotifier _progress = new ProgressNotifier();
        private readonly CadPointCloud _points = new CadPointCloud();
        private IEnumerable<CadHighlightedCoordinates2d> _marks = new CadHighlightedCoordinates2d[0];
        private readonly ConfigurationViewModel _cadSettings;

        public MainWindow(bool hosted)
        {
            _hosted = hosted;
            InitializeComponent();
            Progress.ProgressNotifier = _progress;

            var cad = ServicesHandler.GetService<ICadService>();
            cad.Canvas.Register(CadCanvas);
            cad.Canvas.SetCurrent(CadCanvas.ID);
            // Applies the saved CAD colours and marks scale to the canvas from the start, as the
            // Settings dialog's view model does to each canvas that becomes current.
            _cadSettings = new ConfigurationViewModel();

            var interaction = ServicesHandler.GetService<ICanvasInteractionService>();
            var contextMenu = new CanvasInteractionMenu();
            contextMenu.RegisterMenu(new BasicContextMenu());
            contextMenu.RegisterMenu(new PointsMenu(), args => args.Canvas.GetLayer(PointsLayerName) != null);
            interaction.SetWellemexContextMenu(CanvasMenu, contextMenu);
            interaction.SetRadialContextMenu(RadialMenu, new BasicRadialMenu());

            OpenButton.DataContext = new MenuOpenFileViewModel();
            SaveButton.DataContext = new MenuSaveFileViewModel
            {
                Printers = new IEditorPrinter[]
                {
                    new EditorPrinterPdf(false, new SinglePagePaginator(),
                        new IEditorPrinterDataProvider[] { new CadMeasurementsDataProvider(), new CadUserPolylinesDataProvider() },
                        new[] { FileDescriptors.PdfDescriptor })
                }
            };

            // Documents are read off the UI thread; the services hand the new one back on it.
            PointCloudFiles.Follow(ServicesHandler.GetService<IFileDialogService>(), _progress).Subscribe();
            ServicesHandler.GetService<ILnsService>().Current.Subscribe(ShowLns);
            ServicesHandler.GetService<ITrsService>().Current.Subscribe(ShowTrs);
        }

        /// <summary>
        /// Opens the files of the command line (read-only ones included).
        /// </summary>
        public void Open(string filePath, string[] filePaths, string[] readOnlyPaths)
        {
            PointCloudFiles.Push(ServicesHandler.GetService<IFileDialogService>(), filePath, filePaths, readOnlyPaths);
        }

        private void ShowLns(LnsDocument doc)
        {
            var lns = ServicesHandler.GetService<ILnsService>();
            lns.BeginRendering();
            try
            {
                ShowPoints(doc, doc);
                if (doc != null)
                {
                    lns.SetBreakLineIntersectionsFromCurrent(CadCanvas);
                    _marks = lns.HighlightSingularPoints(CadCanvas);
                }
            }
            finally
            {
                lns.EndRendering();
            }
        }

        /// <summary>
        /// A cross-section document shows its first profile.
        /// </summary>
        private void ShowTrs(TrsDocument doc)
        {
            ShowPoints(doc, doc != null && doc.ProfileCount() > 0 ? doc.Profile(doc.Pk(0)) : null);
            if (doc != null)
                ServicesHandler.GetService<ITrsService>().CreateAllBreaklineLayers(CadCanvas);
        }

        private void ShowPoints(object source, LnsDocument profile)
        {
            foreach (var mark in _marks)
                mark.Clear();
            _marks = new CadHighlightedCoordinates2d[0];

            var points = new List<double>();
            var colors = new List<int>();
            profile?.StreamPoints((x, y, color) =>
            {
                points.AddRange(new[] { x, y, 0.0 });
                colors.Add((int)color);
                return true;
            });

            if (CadCanvas.GetLayer(PointsLayerName) == null)
            {
                var layer = CadCanvas.NewLayer(PointsLayerName);
                layer.CanBeDeleted = false;
                layer.CanBeRenamed = false;
                _points.Layer = layer.Reference;
                CadCanvas.Entities.Add(_points);
            }
            _points.SetData(source, points, colors, zoomAfterRender: true);
        }

        /// <summary>
        /// Tablet mode shows the dropdown menus instead of their bar menus, as MenuLayers switches
        /// its own parts. It is checked again on each activation.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            var tablet = DeviceInfo.ShouldEnableTabletMode();
            foreach (var bar in new UIElement[] { ZoomBar, EntityRefBar, MeasureBar, VertexManipulationBar })
                bar.Visibility = tablet ? Visibility.Collapsed : Visibility.Visible;
            foreach (var dropdown in new UIElement[] { ZoomDropdown, EntityRefDropdown, MeasureDropdown, VertexManipulationDropdown })
                dropdown.Visibility = tablet ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            new ConfigurationWindow { Owner = this }.ShowDialog();
        }

        private void Layers_Click(object sender, RoutedEventArgs e)
        {
            new LayersPropertiesWindow { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow { Owner = this, TypeEditor = Title }.ShowDialog();
        }

        /// <summary>
        /// Unsaved models are offered for saving first: the save-changes screen for one, the
        /// save-and-close screen for several; cancelling keeps the window. Started by a host, the
        /// window only hides until the host's close request allows quitting.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!Interops.CanQuit)
            {
                var unsaved = ServicesHandler.GetService<IModelService>().GetModelsSync().Where(m => m.NeedSave()).ToArray();
                var confirmed = unsaved.Length == 0
                    || (unsaved.Length == 1 ? SaveChangesWindow.ShowForModel(unsaved[0])
                        : new SaveAndCloseWindow { Owner = this, CloseOwner = false }.ShowDialog() == true);
                if (!confirmed)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // The host reads an accepted end when something was saved.
            Interops.DialogResult = Interops.SavedChanges ? 1 : 0;
            if (_hosted && !Interops.CanQuit)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}

/*
 * Backs a settings dialog for theme, accent, language, dynamic points and the CAD canvas colors
 * and mark scale, keeping all values in Services.AppConfiguration. The constructor loads stored
 * values, follows the current canvas and pushes the CAD values onto each new one. Theme, accent
 * and dynamic point changes are applied as soon as they are edited. Color and scale edits reach
 * the canvas only on Accept, which also stores them, switches language if needed, saves and
 * closes. Cancel calls Cancel on the configuration service and closes.
 */
using Wellemex.App.Editor.ViewModels;
using Wellemex.Cad;
using Wellemex.Cad.Extensions;
using MahApps.Metro;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Media;
using Wellemex.App.Translations;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.Extensions;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// The view handles this interaction to close the dialog; both commands raise it as their
        /// last step.
        /// </summary>
        public Interaction<Unit, Unit> Close;

        public List<string> AvailableThemes { get; private set; }
        public List<string> AvailableAccents { get; private set; }
        /// <summary>
        /// The order of these translated names must match the indices in LanguageIndex and
        /// ChangeLanguage: 0 English, 1 Spanish, 2 Portuguese, 3 French, 4 Hungarian.
        /// </summary>
        public List<string> AvailableLanguages { get; private set; }
        public ReactiveCommand<Unit, Unit> AcceptCommand { get; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; }

        [Reactive]
        public object EditorSettingsContent { get; set; }
        [Reactive]
        public string SelectedAppTheme { get; set; }
        [Reactive]
        public string SelectedAppAccent { get; set; }
        /// <summary>
        /// Index into AvailableLanguages, not a language name.
        /// </summary>
        [Reactive]
        public int SelectedLanguage { get; set; }
        [Reactive]
        public bool DynamicPoints { get; set; }      
        [Reactive]
        public double? CadMarksScale { get; set; }
        [Reactive]
        public Color CadCursorColor { get; set; }
        [Reactive]
        public Color CadHotSpotsColor { get; set; }
        [Reactive]
        public Color CadSelectionColor { get; set; }
        [Reactive]
        public Color CadEntityRefColor { get; set; }
        /// <summary>
        /// Reactive so that WhenAnyValue below can react when the active canvas is replaced.
        /// </summary>
        [Reactive]
        private ICadCanvas CurrentCanvas { get; set; }

        public ConfigurationViewModel()
        {
            //Initialize globals
            CadMarksScale = 1.0;
            //Initialize configfileconfiguration parameters not previously saved
            Services.AppConfiguration.Save();
            //Initialize DialogHost workaround
            Close = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
            //Listado de temas disponibles
            AvailableThemes = new List<string>(Services.AppConfiguration.AvailableThemes);
            //Listado de colores disponibles
            AvailableAccents = new List<string>(Services.AppConfiguration.AvailableAccents);
            //Listado de lenguages disponibles
            AvailableLanguages = new List<string> { TranslationSource.Instance["English"], TranslationSource.Instance["Spanish"], TranslationSource.Instance["Portuguese"], TranslationSource.Instance["French"], TranslationSource.Instance["Hungarian"] };
            //Tema actual
            SelectedAppTheme = Services.AppConfiguration.CurrentTheme;
            //Color actual
            SelectedAppAccent = Services.AppConfiguration.CurrentAccent;
            //Lenguaje actual
            SelectedLanguage = LanguageIndex();
            //Puntos dinámicos
            DynamicPoints = Services.AppConfiguration.GetDynamicPoints();
            //Comando aceptar
            AcceptCommand = ReactiveCommand.Create(()=> {
                // Color and scale edits are not pushed live, so this call is what shows them on
                // the canvas.
                UpdateCadData(CurrentCanvas);
                SaveCadDataIntoConfig();
                // LanguageIndex reads the stored language, so ChangeLanguage runs only when the
                // user picked a different entry.
                if (SelectedLanguage != LanguageIndex())
                {
                    ChangeLanguage();
                }
                // One Save after every change call, so all accepted values are written together.
                Services.AppConfiguration.Save();
                OnAccept();
                // Subscribing is what runs the view's handler; the result is ignored.
                Close.Handle(Unit.Default).Subscribe();
                return Unit.Default;
            });
            //Comando cancelar
            CancelCommand = ReactiveCommand.Create(()=> {
                // The canvas needs no reset here, because CAD edits reach it only through Accept
                // or a canvas change.
                Services.AppConfiguration.Cancel();               
                OnCancel();
                Close.Handle(Unit.Default).Subscribe();
                return Unit.Default;
            });
            //Lee configuracion apuntes
            LoadCadDataFromConfig();
            //Referencia al canvas actual
            CurrentCanvas = Services.Cad.GetCurrentCanvas();
            // Null canvases are filtered out, so the last real canvas stays current when none is
            // active.
            Services.Cad.Canvas.Current
                .Where(canvas => canvas != null)
                .Subscribe(canvas => CurrentCanvas = canvas)
                .DisposeWith(Disposables);
            //Si cambia el canvas actualizar propiedades actuales del canvas
            this.WhenAnyValue(x => x.CurrentCanvas)
                .Where(canvas => canvas != null)
                .ObserveOnDispatcher()
                .Subscribe(canvas =>
                {
                    // Pushes the values loaded from the configuration onto every newly current
                    // canvas.
                    UpdateCadData(canvas);
                });
            //Permite cambiar en caliente el tema/acento de la aplicación
            this.WhenAnyValue(x => x.SelectedAppTheme, x => x.SelectedAppAccent)
                .Skip(1)
                .Subscribe(x =>
                {
                    // Skip(1) drops the value WhenAnyValue emits at subscription, so the loaded
                    // theme is not re-applied on opening.
                    Services.AppConfiguration.ChangeThemeAndAccent(x.Item1, x.Item2);
                });
            //Permite cambiar en caliente los puntos dinámicos
            this.WhenAnyValue(x => x.DynamicPoints)
                .Skip(1)
                .Subscribe(x =>
                {
                    // The new value is not passed: ChangeDynamicPoints is called once per change
                    // after the initial one.
                    Services.AppConfiguration.ChangeDynamicPoints();
                });
        }

        /// <summary>
        /// Runs before CurrentCanvas is first set, so the first UpdateCadData pushes stored values
        /// rather than defaults.
        /// </summary>
        private void LoadCadDataFromConfig()
        {
            CadCursorColor = Services.AppConfiguration.CadCursorColor.ToColor();
            CadHotSpotsColor = Services.AppConfiguration.CadHotSpotsColor.ToColor();
            CadSelectionColor = Services.AppConfiguration.CadSelectionColor.ToColor();
            CadEntityRefColor = Services.AppConfiguration.CadEntityRefColor.ToColor();
            CadMarksScale = Services.AppConfiguration.CadMarksScale;
        }

        private void SaveCadDataIntoConfig()
        {
            Services.AppConfiguration.ChangeCadCursorColor(CadCursorColor);
            Services.AppConfiguration.ChangeCadHotSpotsColor(CadHotSpotsColor);
            Services.AppConfiguration.ChangeCadSelectionColor(CadSelectionColor);
            Services.AppConfiguration.ChangeCadEntityRefColor(CadEntityRefColor);
            // A cleared scale (null) is stored as 0, while UpdateCadData draws it at 1.
            Services.AppConfiguration.ChangeCadMarksScale(CadMarksScale.GetValueOrDefault());
        }

        /// <summary>
        /// A null canvas is ignored. The cursor color feeds both the filo and filoCursor entries,
        /// so five color settings come from four properties.
        /// </summary>
        private void UpdateCadData(ICadCanvas canvas)
        {
            if (canvas != null)
            {
                // A cleared box (null) draws the marks at scale 1.
                canvas.CADDisplay.setEscalaMarcas((float)(CadMarksScale ?? 1.0));
                canvas.CADControl.setColorConfiguracion(WraperCAD.WrapDibujoCAD.colorElemento.filo, CadCursorColor.R, CadCursorColor.G, CadCursorColor.B);           
                canvas.CADControl.setColorConfiguracion(WraperCAD.WrapDibujoCAD.colorElemento.hotSpot, CadHotSpotsColor.R, CadHotSpotsColor.G, CadHotSpotsColor.B);
                canvas.CADControl.setColorConfiguracion(WraperCAD.WrapDibujoCAD.colorElemento.filoSel, CadSelectionColor.R, CadSelectionColor.G, CadSelectionColor.B);
                canvas.CADControl.setColorConfiguracion(WraperCAD.WrapDibujoCAD.colorElemento.nodoPersonal, CadEntityRefColor.R, CadEntityRefColor.G, CadEntityRefColor.B);
                canvas.CADControl.setColorConfiguracion(WraperCAD.WrapDibujoCAD.colorElemento.filoCursor, CadCursorColor.R, CadCursorColor.G, CadCursorColor.B);
            }
        }

        protected virtual void OnAccept()
        {
        }

        protected virtual void OnCancel()
        {
        }
        /// <summary>
        /// Maps the stored language name to its list index; any name not in the switch gives 0.
        /// </summary>
        private int LanguageIndex()
        {
            int languageIndex = 0;
            switch (Services.AppConfiguration.CurrentLanguage)
            {
                case "English":
                    languageIndex = 0;
                    break;
                case "Spanish":
                    languageIndex = 1;
                    break;
                case "Portuguese":
                    languageIndex = 2;
                    break;
                case "French":
                    languageIndex = 3;
                    break;
                case "Hungarian":
                    languageIndex = 4;
                    break;
            }         
            return languageIndex;
        }
        /// <summary>
        /// Inverse of LanguageIndex; an index outside 0 to 4 sets English.
        /// </summary>
        private void ChangeLanguage()
        {
            string languageToSet = "English";
            switch (SelectedLanguage)
            {
                case 0:
                    languageToSet = "English";
                    break;
                case 1:
                    languageToSet = "Spanish";
                    break;
                case 2:
                    languageToSet = "Portuguese";
                    break;
                case 3:
                    languageToSet = "French";
                    break;
                case 4:
                    languageToSet = "Hungarian";
                    break;
            }        
            Services.AppConfiguration.ChangeLanguage(languageToSet);
        }
    }
}

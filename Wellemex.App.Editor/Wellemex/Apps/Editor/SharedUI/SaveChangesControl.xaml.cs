/*
 * A save-changes panel whose bindings live while it is active. It shows the model's file name
 * without its extension and two-way binds the file path. It also binds the save, cancel, close and
 * path-selection commands to their buttons.
 */
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para SaveChangesControl.xaml
    /// </summary>
    public partial class SaveChangesControl : ReactiveUserControl<SaveChangesViewModel>
    {
        public SaveChangesControl()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // The text is cut at the last dot: "profile.json" shows "profile", "a.b.c" shows
                // "a.b", and a name with no dot is shown as is.
                d(this.OneWayBind(ViewModel, vm => vm.Model.FileName, v => v.ProfileName.Text, name => name.LastIndexOf('.') < 0 ? name : name.Substring(0, name.LastIndexOf('.'))));
                // Two-way, so a path typed into the box is written back to Model.FilePath.
                d(this.Bind(ViewModel, vm => vm.Model.FilePath, v => v.FilePath.Text));
                d(this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.SaveButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton));
                d(this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton));
                d(this.BindCommand(ViewModel, vm => vm.SelectPath, v => v.PathButton));
            });
        }
    }
}

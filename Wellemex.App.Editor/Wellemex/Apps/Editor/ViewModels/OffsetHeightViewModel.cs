/*
 * Dialog view model that takes a height offset, starting at zero, and on accept applies it to the
 * target given at construction; cancel does nothing.
 */
using ReactiveUI.Fody.Helpers;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class OffsetHeightViewModel : ViewModelDialogBase
    {
        public OffsetHeightViewModel(IHeightOffsetable target)
        {
            Target = target;
            HeightOffset = 0;
        }

        private IHeightOffsetable Target { get; set; }

        [Reactive] public double HeightOffset { get; set; }

        protected override void AcceptExecute()
        {
            // Accepting the dialog with zero still in the field makes no OffsetHeight call.
            if (HeightOffset != 0)
            {
                Target.OffsetHeight(HeightOffset);
            }
        }

        protected override void CancelExecute()
        {
        }
    }
}

/*
 * Dialog view model that shows the target's first PK for editing and, on accept, shifts the target
 * by the edited difference.
 */
using ReactiveUI.Fody.Helpers;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class OffsetPkViewModel : ViewModelDialogBase
    {
        public OffsetPkViewModel(IPkOffsetable target)
        {
            Target = target;
            FirstPK = target.FirstPk();
        }

        private IPkOffsetable Target { get; set; }

        [Reactive] public double FirstPK { get; set; }

        protected override void AcceptExecute()
        {
            // The difference is taken against the target's value at accept time. For example, 100
            // edited to 125 gives OffsetPk(25), and leaving 100 unchanged gives no call.
            var offset = FirstPK - Target.FirstPk();
            if (offset != 0)
            {
                Target.OffsetPk(offset);
            }
        }

        protected override void CancelExecute()
        {
        }
    }
}

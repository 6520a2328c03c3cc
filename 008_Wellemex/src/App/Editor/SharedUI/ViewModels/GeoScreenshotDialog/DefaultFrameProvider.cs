using Wellemex.Apps.Editor.ViewModels;
using System.Reactive;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog
{
    /// <summary>
    /// Single-frame capture: one frame at index zero, no suffix, and every frame request reports
    /// success.
    /// </summary>
    public class DefaultFrameProvider : IFrameProvider
    {
        public bool CanCaptureMultiple => false;

        public int CurrentFrame => 0;

        public int FrameCount => 1;

        public string GetFrameSuffix(int frame) => string.Empty;

        public bool GoToFrame(int frame) => true;
    }
}

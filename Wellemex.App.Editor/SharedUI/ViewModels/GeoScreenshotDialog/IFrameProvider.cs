/*
 * Defines how the screenshot dialog steps through frames. The default provider reports one frame
 * at index 0, accepts any index, returns an empty suffix and disallows multi-frame capture.
 */
using System.ComponentModel;

namespace Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog
{
    public interface IFrameProvider
    {
        int FrameCount { get; }
        int CurrentFrame { get; }
        bool CanCaptureMultiple { get; }
        bool GoToFrame(int frame);
        string GetFrameSuffix(int frame);
    }

    public class DefaultFrameProvider : IFrameProvider
    {
        public int FrameCount => 1;
        public int CurrentFrame => 0;
        public bool CanCaptureMultiple => false;
        public bool GoToFrame(int frame) => true;
        public string GetFrameSuffix(int frame) => "";
    }
}

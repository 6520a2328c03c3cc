namespace Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog
{
    /// <summary>
    /// Describes frames that can be captured one after another; GoToFrame reports whether the frame
    /// was reached.
    /// </summary>
    public interface IFrameProvider
    {
        bool CanCaptureMultiple { get; }
        int CurrentFrame { get; }
        int FrameCount { get; }
        string GetFrameSuffix(int frame);
        bool GoToFrame(int frame);
    }
}

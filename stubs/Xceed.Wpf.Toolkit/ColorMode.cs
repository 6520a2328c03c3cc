// Stand-in for ColorMode of the Extended.Wpf.Toolkit package (not served).
namespace Xceed.Wpf.Toolkit
{
    /// <summary>What the ColorPicker's drop-down shows: a palette of colours, or sliders for any colour.</summary>
    public enum ColorMode
    {
        ColorPalette,
        ColorCanvas
    }
}

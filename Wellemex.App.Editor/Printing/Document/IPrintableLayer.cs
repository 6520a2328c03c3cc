namespace Wellemex.App.Editor.Printing.Document
{
  /// <summary>
  /// Describes a layer that can be printed (ie. Points, Texts, Draws, etc.)
  /// </summary>
  public interface IPrintableLayer
  {
    void AddPoint(double x, double y);
    void AddPoint(double x, double y, System.Windows.Media.Color pointColor);
    /// <summary>
    /// Rotation is in radians and turns clockwise.
    /// </summary>
    void AddText(double x, double y, string text, LayerTextHorizontalAlignment horizontal, LayerTextVerticalAlignment vertical, float rotInRadsCW, float fontSize, bool fontIsMetric = true, string fontPath = null);
    void AddLine(double x0, double y0, double x1, double y1);
    /// <summary>
    /// Coordinates are packed in pairs as x0, y0, x1, y1 and so on, so the array length is expected
    /// to be even.
    /// </summary>
    void AddPolyline(double[] xy);
    void AddPolygon(double[] xy);
  }
}

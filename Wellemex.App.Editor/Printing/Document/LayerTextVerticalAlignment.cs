/*
 * Lists the vertical alignment choices that IPrintableLayer.AddText takes alongside a text's
 * position.
 */
namespace Wellemex.App.Editor.Printing.Document
{
  public enum LayerTextVerticalAlignment
  {
    Top,
    Center,
    Bottom,
  }
}

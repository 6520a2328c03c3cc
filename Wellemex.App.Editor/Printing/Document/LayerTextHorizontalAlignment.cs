/*
 * Lists the horizontal alignment choices that IPrintableLayer.AddText takes alongside a text's
 * position.
 */
namespace Wellemex.App.Editor.Printing.Document
{
  public enum LayerTextHorizontalAlignment
  {
    Left,
    Center,
    Right,
  }
}

/*
 * Observable collection of renderable entities, the type of the canvas's Entities list.
 */
namespace Wellemex.Cad
{
    public class ICADRenderablesCollection : MutableObservableCollection<ICADRenderable>{    }
}

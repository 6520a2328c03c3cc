/*
 * Callback signature passing an entity and a handler collection once its render completes.
 */
namespace Wellemex.Cad
{
    public delegate void OnRenderCompletedHandler(ICADRenderable entity, CADHandlerCollection handlers);
}

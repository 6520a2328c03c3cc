namespace Wellemex.Cad
{
    /// <summary>
    /// Expone funciones y propiedades necesarios para vincular menús interactivos
    /// con el canvas
    /// </summary>
    public interface ICADInteractable
    {
        /// <summary>
        /// Lists interactions that menus can bind to the canvas.
        /// </summary>
        CADInteractionCollection GetAvailableInteractions();
    }
}

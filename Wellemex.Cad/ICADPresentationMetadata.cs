namespace Wellemex.Cad
{
    /// <summary>
    /// Expone los metodos necesarios para construir un UIControlador
    /// que presente metadatos enlazados con una entidad CAD.
    /// </summary>
    public interface ICADPresentationMetadata
    {
        /// <summary>
        /// Returns an untyped UI control, so callers cast it.
        /// </summary>
        object BuildUIControl();
    }
}

namespace Wellemex.Cad {

    /// <summary>
    /// An instance of this class can be used to, for example, tell a visible CAD entity at which layer to render.
    /// No ICadCanvas reference is present to prevent the entity's model from knowing about the existence of the visor (i.e to decouple the model from any kind of view).
    /// <example>For instance:
    ///     
    ///         private CADLayerReference _PolyLayer;
    ///         public CADLayerReference PolyLayer {
    ///             get {
    ///                 if (_PolyLayer == null) {
    ///                     _PolyLayer = new CADLayerReference() { Name = $"Polyline_{OriginPoint.X}_{OriginPoint.Y}" };
    ///                 }
    ///                 return _PolyLayer;
    ///             }
    ///         }
    ///         
    ///    This can be used as follows:
    ///         if (!Canvas.CADControl.capaVisible(PolyLayer.Name, false)) {
    ///             Canvas.CADControl.nuevaCapa(PolyLayer.Name, false);
    ///             Canvas.CADControl.colorCapa(PolyLayer.Name, 235, 235, 235);
    ///         }
    ///         
    /// </example>
    /// </summary>
    public class CADLayerReference {
        /// <summary>
        /// Resolves the given layer reference with a canvas to obtain the layer itself.
        /// </summary>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public CADLayer Resolve(ICadCanvas canvas) {
            // Resolved by name only, so the result depends on the canvas passed in.
            return canvas.GetLayer(this.Name);
        }
        /// <summary>
        /// The name of the CAD layer we're trying to refer to.
        /// "0" by default.
        /// </summary>
        public string Name {
            // Defaults to "0", the layer entities fall back to when no reference is set.
            get; set;
        } = "0";
    }
}

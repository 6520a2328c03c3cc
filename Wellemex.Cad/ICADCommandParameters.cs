namespace Wellemex.Cad
{
    /// <summary>
    /// Marker for the parameters a command takes; each command casts them to its own type.
    /// </summary>
    public interface ICADCommandParameters
    {
    }
}

namespace Wellemex.App.Editor
{
    /// <summary>
    /// Windows virtual-key codes of the keys the editor reacts to.
    /// </summary>
    public enum VirtualKeys
    {
        Back = 0x08,
        Return = 0x0D,
        Escape = 0x1B,
        Left = 0x25,
        Right = 0x27,
        Delete = 0x2E,
        C = 0x43,
    }
}

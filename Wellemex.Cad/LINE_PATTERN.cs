/*
 * Line patterns: continuous, dashed or dotted.
 */
namespace Wellemex.Cad
{
    public enum LINE_PATTERN
    {
        Continuous,Dashed,Dotted
    }
}

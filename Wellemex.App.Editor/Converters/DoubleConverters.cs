/*
 * Formats a double with exactly three decimals, so 2.5 becomes "2.500".
 */
namespace Wellemex.App.Editor.Converters
{
    public static class DoubleConverters
    {
        public static object FormatDouble(double v)
        {
            return $"{v:F3}";
        }
    }
}

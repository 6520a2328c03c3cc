internal class AreaPolygonHelpers
{
    /// <summary>
    /// Valid only for an even count of at least two, e.g. length 4 gives two points.
    /// </summary>
    internal static bool IsValidCoordinateArray(double[] polXY)
    {
        int i;
        int t = polXY.Length;
        if ((t >= 2) && t % 2 == 0)
        {
            i = 1;
        }
        else
        {
            i = 0;
        }
        return i != 0;
    }
}

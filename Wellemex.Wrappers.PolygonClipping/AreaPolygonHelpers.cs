/// <summary>
/// Checks that a flat double array holds whole x,y pairs: at least one pair and an even length.
/// </summary>
internal class AreaPolygonHelpers
{
    internal static bool IsValidCoordinateArray(double[] polXY)
    {
        int valid;
        int length = polXY.Length;
        // Length 4 passes; 5 leaves an unpaired value and 0 holds no pair, so both fail.
        if ((length >= 2) && length % 2 == 0)
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid != 0;
    }
}

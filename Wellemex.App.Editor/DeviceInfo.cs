/*
 * Estimates the physical screen diagonal in inches from GDI device capabilities. It turns on
 * tablet mode for screens of 10.2 inches or less.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Wellemex.App.Editor
{
    public static class DeviceInfo
    {
        private const double TABLET_MODE_RES_TRESHOLD = 10.2;

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetDeviceCaps(System.IntPtr hDC, int nIndex);

        private enum DeviceCap
        {
            HORZSIZE = 4,
            VERTSIZE = 6,
            HORZRES = 8,
            VERTRES = 10,
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
            DESKTOPVERTRES = 117,
            DESKTOPHORZRES = 118
        }

        public static double ScreenDiagonalSize
        {
            get { return GetScreenInches(); }
        }

        public static bool ShouldEnableTabletMode()
        {
            return GetScreenInches() <= TABLET_MODE_RES_TRESHOLD;
        }

        private static double GetScreenInches()
        {
            // A zero window handle gives a device context for the whole screen. It is released and
            // disposed right after the two queries.
            var g = Graphics.FromHwnd(System.IntPtr.Zero);
            var desktop = g.GetHdc();
            int w = GetDeviceCaps(desktop, (int)DeviceCap.HORZSIZE);
            int h = GetDeviceCaps(desktop, (int)DeviceCap.VERTSIZE);
            g.ReleaseHdc(desktop);
            g.Dispose();

            // HORZSIZE and VERTSIZE are in millimetres, hence the division by 25.4. For example,
            // 300 by 200 mm gives about 360.6 mm, or 14.2 inches.
            return System.Math.Sqrt(w * w + h * h) / 25.4;
        }
    }
}

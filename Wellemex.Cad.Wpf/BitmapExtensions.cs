/*
 * Converts a System.Drawing bitmap to a WPF BitmapSource by locking its pixels read-only and
 * building the image from the raw scan-line buffer.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Wellemex.Cad.Wpf;

public static class BitmapExtensions
{
    public static BitmapSource ConvertToBitmapSource(this Bitmap bitmap)
    {
        var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
        // Buffer size is Stride times Height, so a stride of 300 bytes and 100 rows gives 30000
        // bytes, read as 24-bit BGR pixels.
        var result = BitmapSource.Create(data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, PixelFormats.Bgr24, null, data.Scan0, data.Stride * data.Height, data.Stride);
        bitmap.UnlockBits(data);
        return result;

    }
}

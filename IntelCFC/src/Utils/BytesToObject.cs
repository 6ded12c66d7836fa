/*
 * Builds a WPF BitmapImage from encoded image bytes. Null or empty input returns an empty,
 * uninitialized bitmap instead of throwing.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Intel.CFC.Utils
{
    public static class BytesToObject
    {

        public static BitmapImage BytesToBitmap(byte[] data)
        {
            BitmapImage bitmap = new BitmapImage();

            if(data == null || data.Length == 0)
            {
                return bitmap;
            }

            using (MemoryStream memstream = new MemoryStream(data))
            {
                bitmap.BeginInit();
                // OnLoad decodes the image during EndInit, so the bitmap stays usable after the
                // using block disposes the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = memstream;
                bitmap.EndInit();
            }
            return bitmap;
        }
    }
}

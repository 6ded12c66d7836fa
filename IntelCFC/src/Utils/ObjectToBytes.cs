/*
 * Converts objects to and from XML bytes, and turns images into avatar bitmaps. ToBytes and
 * FromBytes are a matched pair: both use an XmlSerializer keyed by type, so bytes only read back
 * when given the same type that wrote them. FileToImageBytesScaled shrinks a picture file to PNG
 * bytes. BytesToAvatar and BytesToAvatarMainUser decode such bytes at width 256. When there are no
 * bytes or decoding fails, they draw a 256×256 tile showing the name's initials instead. The two
 * avatar methods differ only in the tile's fill color.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Resources;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Converts objects to bytes, and ImageSource to bytes.
    /// </summary>
    public static class ObjectToBytes
    {
        /// <summary>
        /// Serializes using the runtime type of the object, so FromBytes must be called with that
        /// same type to get it back.
        /// </summary>
        public static byte[] ToBytes(object o)
        {
            // A null argument throws here, before any stream is created.
            XmlSerializer xmlS = new XmlSerializer(o.GetType());

            using (MemoryStream ms = new MemoryStream())
            {
                xmlS.Serialize(ms, o);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the result as object, so the caller casts it. Empty or malformed data throws
        /// rather than returning null, which is why LocalSettings.Load wraps this call in a catch.
        /// </summary>
        public static object FromBytes(byte[] data, Type objType)
        {
            XmlSerializer xmlS = new XmlSerializer(objType);

            using (MemoryStream ms = new MemoryStream(data))
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs in the input are skipped and, with no resolver, no external entities or
                // files are fetched while reading.
                readerSettings.DtdProcessing = DtdProcessing.Ignore;
                readerSettings.XmlResolver = null;

                using (XmlReader reader = XmlReader.Create(ms, readerSettings))
                {
                    return xmlS.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Converts the image from file to bytes by compressing down to 256px
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static byte[] FileToImageBytesScaled(string filename)
        {
            // Stays an empty array on any failure, and the avatar methods treat an empty array as
            // having no image.
            byte[] returnObject = new byte[0];

            try
            {
                BitmapImage bmpImageBox = new BitmapImage();
                MemoryStream sourceBitStream = new MemoryStream(File.ReadAllBytes(filename));

                bmpImageBox.BeginInit();
                // With only the width set, WPF decodes the image at 256 pixels wide and scales the
                // height to keep the aspect ratio, e.g. a 1024×768 photo becomes 256×192.
                bmpImageBox.DecodePixelWidth = 256;
                bmpImageBox.StreamSource = sourceBitStream;
                bmpImageBox.EndInit();

                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();

                using (MemoryStream pngStream = new MemoryStream())
                {
                    // Wraps the decoded bitmap as a single PNG frame, so the stored bytes are
                    // always PNG, whatever the source format was.
                    pngEncoder.Frames.Add(BitmapFrame.Create(bmpImageBox));
                    pngEncoder.Save(pngStream);

                    returnObject = pngStream.ToArray();
                }

                return returnObject;
            }
            catch (Exception)
            {
                // A missing file, an unreadable file or an undecodable image all end up here as an
                // empty array instead of an exception.
                return new byte[0];
            }


        }

        /// <summary>
        /// Converts bytes to an image or to a placeholder image if unable to convert the bytes.
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Alt"></param>
        /// <returns></returns>
        public static ImageSource BytesToAvatar(byte[] Data, string Alt)
        {
            // Takes the first character, uppercased, or "?" when the name is null or whitespace,
            // e.g. "jane doe" gives "J".
            string letter = (string.IsNullOrWhiteSpace(Alt) ? "?" : Alt.Length > 0 ? Alt.Substring(0, 1) : "?").ToUpper();

            // Adds the first letter of the second space-separated word, so "jane doe" gives "JD".
            // Words after the second are ignored.
            if (letter != "?" && !string.IsNullOrWhiteSpace(Alt) && Alt.Contains(" "))
            {
                string[] parts = Alt.Split(new char[] { ' ' });

                // The Contains check guarantees at least two parts. With consecutive spaces, as in
                // "a  b", this part is empty, so only "A" is shown.
                string secondWord = parts[1];

                secondWord = (secondWord.Length > 0 ? secondWord.Substring(0, 1) : "").ToUpper();

                letter = letter + secondWord;
            }

            ImageSource avatar = null;

            try
            {
                // Null or empty data skips decoding and leaves the avatar null, which sends
                // control to the placeholder branch below.
                if (Data != null && Data.Length > 0)
                {
                    MemoryStream sourceBitStream = new MemoryStream(Data);

                    var bmpImageBox = new BitmapImage();
                    bmpImageBox.BeginInit();
                    bmpImageBox.DecodePixelWidth = 256;
                    bmpImageBox.StreamSource = sourceBitStream;
                    bmpImageBox.EndInit();

                    avatar = bmpImageBox;
                }
            }
            catch (Exception)
            {
                // Undecodable bytes are not reported. They just fall through to the initials
                // placeholder.
                avatar = null;
            }

            try
            {
                // Runs both when there were no bytes and when decoding failed.
                if (avatar == null)
                {
                    BrushConverter bConvert = new System.Windows.Media.BrushConverter();

                    // The border is drawn with the same color as the background, so the tile
                    // appears as a single solid square.
                    Border drawRef = new Border();
                    drawRef.Width = 256;
                    drawRef.Height = 256;
                    drawRef.BorderThickness = new Thickness(6);
                    drawRef.BorderBrush = (Brush)bConvert.ConvertFrom("#555555");
                    drawRef.Background = (Brush)bConvert.ConvertFrom("#555555");
                    drawRef.CornerRadius = new CornerRadius(0);

                    // The Viewbox scales the 22pt text up to fill the space inside the border, so
                    // the initials appear large whatever their font size.
                    Viewbox innerViewRef = new Viewbox();

                    TextBlock textRef = new TextBlock();
                    textRef.Text = letter;
                    // Reads the font from the running application's resources. If there is no
                    // current application, this throws and the method returns null.
                    textRef.FontFamily = Application.Current.Resources["PrimaryFont"] as FontFamily;
                    textRef.Foreground = Brushes.White;
                    textRef.FontSize = 22;
                    textRef.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textRef.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    textRef.Margin = new Thickness(6);

                    innerViewRef.Child = textRef;

                    drawRef.Child = innerViewRef;

                    // At 96 DPI, one device-independent unit is one pixel, so the bitmap is
                    // exactly 256×256 pixels.
                    var tempRenderTargetBitmap = new RenderTargetBitmap(256,256,96,96,PixelFormats.Default);

                    // The border is never added to a window, so layout is run here by hand.
                    // Without Measure and Arrange it would have no size and the bitmap would stay
                    // blank.
                    drawRef.Measure(new System.Windows.Size(256, 256));
                    drawRef.Arrange(new System.Windows.Rect(0, 0, 256, 256));
                    tempRenderTargetBitmap.Render(drawRef);

                    avatar = tempRenderTargetBitmap;
                }
            }
            catch (Exception)
            {
                avatar = null;
            }

            // May be null when both the decode and the placeholder drawing failed, so bound UI
            // must allow a missing image.
            return avatar;
        }

        /// <summary>
        /// Follows the same steps as BytesToAvatar: initials, decode at width 256, then a
        /// placeholder on failure.
        /// </summary>
        public static ImageSource BytesToAvatarMainUser(byte[] Data, string Alt)
        {
            string letter = (string.IsNullOrWhiteSpace(Alt) ? "?" : Alt.Length > 0 ? Alt.Substring(0, 1) : "?").ToUpper();

            if (letter != "?" && !string.IsNullOrWhiteSpace(Alt) && Alt.Contains(" "))
            {
                string[] parts = Alt.Split(new char[] { ' ' });

                string secondWord = parts[1];

                secondWord = (secondWord.Length > 0 ? secondWord.Substring(0, 1) : "").ToUpper();

                letter = letter + secondWord;
            }

            ImageSource avatar = null;

            try
            {
                if (Data != null && Data.Length > 0)
                {
                    MemoryStream sourceBitStream = new MemoryStream(Data);

                    var bmpImageBox = new BitmapImage();
                    bmpImageBox.BeginInit();
                    bmpImageBox.DecodePixelWidth = 256;
                    bmpImageBox.StreamSource = sourceBitStream;
                    bmpImageBox.EndInit();

                    avatar = bmpImageBox;
                }
            }
            catch (Exception)
            {
                avatar = null;
            }

            try
            {
                if (avatar == null)
                {
                    BrushConverter bConvert = new System.Windows.Media.BrushConverter();

                    Border drawRef = new Border();
                    drawRef.Width = 256;
                    drawRef.Height = 256;
                    drawRef.BorderThickness = new Thickness(6);
                    // This fill color is the only difference from BytesToAvatar's placeholder.
                    drawRef.BorderBrush = (Brush)bConvert.ConvertFrom("#00AEEF");
                    drawRef.Background = (Brush)bConvert.ConvertFrom("#00AEEF");
                    drawRef.CornerRadius = new CornerRadius(0);

                    Viewbox innerViewRef = new Viewbox();

                    TextBlock textRef = new TextBlock();
                    textRef.Text = letter;
                    textRef.FontFamily = Application.Current.Resources["PrimaryFont"] as FontFamily;
                    textRef.Foreground = Brushes.White;
                    textRef.FontSize = 22;
                    textRef.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textRef.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    textRef.Margin = new Thickness(6);

                    innerViewRef.Child = textRef;

                    drawRef.Child = innerViewRef;

                    var tempRenderTargetBitmap = new RenderTargetBitmap(256, 256, 96, 96, PixelFormats.Default);

                    drawRef.Measure(new System.Windows.Size(256, 256));
                    drawRef.Arrange(new System.Windows.Rect(0, 0, 256, 256));
                    tempRenderTargetBitmap.Render(drawRef);

                    avatar = tempRenderTargetBitmap;
                }
            }
            catch (Exception)
            {
                avatar = null;
            }

            return avatar;
        }
    }
}

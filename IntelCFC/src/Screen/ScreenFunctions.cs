/*
 * Changes the primary display's orientation, captures screen regions into pixel buffers, lists
 * monitors and measures a process's main window. The orientation change and window calls go
 * through user32, while monitors and captures come from System.Windows.Forms.Screen and
 * System.Drawing. The methods keep no state between calls. GetScreenCap fills a caller-owned
 * DeltaBlock; it creates one only when the caller passes null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Intel.CFC.Screen.ExtendedDisplay;
using Intel.CFC.Utils;

namespace Intel.CFC.Screen
{
    /// <summary>
    /// Monitors and screen capture through System.Windows.Forms and System.Drawing; windows,
    /// processes and the display orientation through user32, so those run on Windows only.
    /// </summary>
    public static class ScreenFunctions
    {
        /// <summary>
        /// Passed to EnumDisplaySettings, -1 asks for the mode in use now rather than a mode from
        /// the registry.
        /// </summary>
        private const int ENUM_CURRENT_SETTINGS = -1;
        private const int DMDO_DEFAULT = 0;
        /// <summary>
        /// DMDO_180 (2) is not declared, so an upside-down landscape display is not treated as
        /// portrait.
        /// </summary>
        private const int DMDO_90 = 1;
        private const int DMDO_270 = 3;

        /// <summary>
        /// The field order matches the Win32 RECT that GetWindowRect fills, so it must not be
        /// reordered.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct wRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Mirrors the ANSI DEVMODE with the display fields of its union. The native calls read and
        /// write by offset, so field order and sizes must stay as they are.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowRect(IntPtr hWnd, ref wRect rect);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsImmersiveProcess(IntPtr hProcess);

        /// <summary>
        /// Turns a primary display that stands in portrait back to landscape; a landscape one is
        /// left as it is.
        /// </summary>
        public static void ChangeDisplayOrientationToLandScape()
        {
            var devMode = new DEVMODE();
            // dmSize must be set before the call so that the native side knows the size of the
            // structure it is given.
            devMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            if (!EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref devMode))
            {
                // If the current settings cannot be read, the display is left unchanged.
                return;
            }

            if (devMode.dmDisplayOrientation == DMDO_90 || devMode.dmDisplayOrientation == DMDO_270)
            {
                // A portrait mode reports its width and height swapped, so they are swapped back.
                // For example, 1080x1920 becomes 1920x1080 before the orientation is reset; flag 0
                // applies the mode to the running session.
                var width = devMode.dmPelsWidth;
                devMode.dmPelsWidth = devMode.dmPelsHeight;
                devMode.dmPelsHeight = width;
                devMode.dmDisplayOrientation = DMDO_DEFAULT;
                ChangeDisplaySettings(ref devMode, 0);
            }
        }

        /// <summary>
        /// Copies the region of the screen into capturedData: the region and its pixels, 32 bits
        /// each (blue, green, red, alpha), row by row from the top. False when the capture fails.
        /// </summary>
        public static bool GetScreenCap(Rectangle regionToCapture, ref DeltaBlock capturedData)
        {
            try
            {
                using (var bitmap = new Bitmap(regionToCapture.Width, regionToCapture.Height, PixelFormat.Format32bppArgb))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.CopyFromScreen(regionToCapture.Location, Point.Empty, regionToCapture.Size);
                    }

                    var bits = bitmap.LockBits(new Rectangle(Point.Empty, regionToCapture.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    // The buffer is packed at width*4 bytes per row, so a 100x50 region gives
                    // 20000 bytes.
                    var pixels = new byte[regionToCapture.Width * regionToCapture.Height * 4];
                    for (int row = 0; row < regionToCapture.Height; row++)
                    {
                        // The bitmap's Stride need not equal width*4, so each row is copied on its
                        // own to pack the rows tightly into the buffer.
                        Marshal.Copy(bits.Scan0 + row * bits.Stride, pixels, row * regionToCapture.Width * 4, regionToCapture.Width * 4);
                    }
                    // The bits are unlocked before the using block disposes the bitmap.
                    bitmap.UnlockBits(bits);

                    // An existing DeltaBlock is overwritten in place; only a null one is replaced,
                    // which is why the parameter is passed by ref.
                    if (capturedData == null)
                    {
                        capturedData = new DeltaBlock();
                    }
                    capturedData.Region = regionToCapture;
                    capturedData.Pixels = pixels;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and returns false with capturedData left untouched. This
                // includes a zero width or height, for which the Bitmap constructor throws.
                LogManager.Instance.LogException("Screen capture", ex);
                return false;
            }
        }

        /// <summary>
        /// The monitors attached now. A virtual extended display is not told apart from the others
        /// here, so IsVirtualExtendedDisplay stays false.
        /// </summary>
        public static List<MonitorInformation> GetMonitors()
        {
            // Bounds are in virtual-desktop pixels, and Bottom and Right are exclusive (Top plus
            // Height, Left plus Width).
            return System.Windows.Forms.Screen.AllScreens.Select(screen => new MonitorInformation
            {
                DeviceName = screen.DeviceName,
                MonitorCoordinates = new MonitorCoordinates
                {
                    Top = screen.Bounds.Top,
                    Left = screen.Bounds.Left,
                    Bottom = screen.Bounds.Bottom,
                    Right = screen.Bounds.Right
                },
                IsPrimary = screen.Primary
            }).ToList();
        }

        /// <summary>
        /// The bounds of the process's main window; false when it has none.
        /// </summary>
        public static bool GetSizeOfActiveWindow(Process sharedApp, out Rectangle bounds)
        {
            // The out parameter is set first, so on every false return it is Rectangle.Empty.
            bounds = Rectangle.Empty;
            var rect = new wRect();
            // The BOOL result of GetWindowRect is imported as IntPtr, so zero means failure. The
            // check is short-circuited, so GetWindowRect is never called with a zero handle.
            if (sharedApp.MainWindowHandle == IntPtr.Zero || GetWindowRect(sharedApp.MainWindowHandle, ref rect) == IntPtr.Zero)
            {
                return false;
            }

            // The edges become a location and a size; for example, 10,20,110,220 gives a 100x200
            // rectangle at (10,20).
            bounds = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
            return true;
        }

        /// <summary>
        /// Counts every screen that System.Windows.Forms reports, with no distinction between
        /// physical and virtual displays.
        /// </summary>
        public static int GetDisplayDevicesCount()
        {
            return System.Windows.Forms.Screen.AllScreens.Length;
        }
    }
}

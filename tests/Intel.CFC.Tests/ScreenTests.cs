/*
 * Checks the native screen manager against the live display. Its monitor list and primary monitor
 * are compared with what Windows Forms reports. A capture of a region over a solid-coloured window
 * is checked pixel by pixel. A share request built from the primary monitor is turned into a
 * viewer-stop command's bytes and parsed back. The first test assumes exactly one display is
 * attached.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Intel.CFC.Interfaces;
using Intel.CFC.Protocol;
using Intel.CFC.Screen;
using Xunit;

namespace Intel.CFC.Tests
{
    /// <summary>
    /// Screen information and capture; needs a display (the README runs the tests under Xvfb).
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so every test gets its own
        /// manager.
        /// </summary>
        private readonly NativeScreenManager screens = new NativeScreenManager();

        [Fact]
        public void MonitorsAreListedWithTheirBoundsAndThePrimaryFlag()
        {
            var monitor = Assert.Single(screens.GetMonitors());
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.DeviceName, monitor.DeviceName);
            // Edges are compared as arrays in the order top, left, bottom, right, so a mismatch
            // shows which edge differs.
            Assert.Equal(new[] { bounds.Top, bounds.Left, bounds.Bottom, bounds.Right },
                new[] { monitor.MonitorCoordinates.Top, monitor.MonitorCoordinates.Left, monitor.MonitorCoordinates.Bottom, monitor.MonitorCoordinates.Right });
            Assert.True(bounds.Width > 0 && bounds.Height > 0);
            Assert.True(monitor.IsPrimary);
            Assert.Equal(monitor.DeviceName, screens.GetPrimaryMonitorInfo().DeviceName);
            // With a single display there is no virtual monitor, so this is expected to be null.
            Assert.Null(screens.GetVirtualMonitorInfo());
            Assert.Equal(1, screens.GetDisplaysConnected());
        }

        [Fact]
        public void ACaptureHoldsThePixelsOfTheRegion()
        {
            // A manual start position makes the form appear at the given location, and no border
            // means the whole 120x90 area is the back colour.
            using (var form = new Form { BackColor = Color.FromArgb(255, 200, 30, 60), FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = new Point(100, 80), Size = new Size(120, 90) })
            {
                form.Show();
                // Pumping messages for about 20 x 25 ms lets the form paint before the screen is
                // read.
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(25);
                }

                DeltaBlock block = null;
                // The region starts 10 pixels inside the form and, at 40x30, lies wholly over its
                // 120x90 colour.
                var region = new Rectangle(form.Location.X + 10, form.Location.Y + 10, 40, 30);
                Assert.True(screens.GetScreenCap(region, ref block));

                Assert.Equal(region, block.Region);
                // Four bytes per pixel gives 40 * 30 * 4 = 4800 bytes.
                Assert.Equal(40 * 30 * 4, block.Pixels.Length);
                for (int i = 0; i < block.Pixels.Length; i += 4)
                {
                    // Bytes are in blue, green, red, alpha order, so the colour with red 200,
                    // green 30 and blue 60 reads as 60, 30, 200, 255.
                    Assert.Equal(new byte[] { 60, 30, 200, 255 }, block.Pixels.Skip(i).Take(4).ToArray());
                }
            }
        }

        [Fact]
        public void AShareRequestCrossesInsideAViewerRequestStop()
        {
            var monitor = screens.GetPrimaryMonitorInfo();
            var share = new ShareEventArgs(monitor, new List<IProcess>(), SharingMode.Monitor, 2) { StreamerType = StreamerType.GDI, IsPresentAnApp = true };

            // The command's Data is the serialized form that FromBytes must parse back into an
            // equal request.
            var command = new CFCViewerRequestStop { ShareEventArgs = share, StopMask = 3, TakeOver = true }.ToCommand();
            var back = CFCViewerRequestStop.FromBytes(command.Data);

            Assert.Equal(3, back.StopMask);
            Assert.True(back.TakeOver);
            Assert.Equal(share.ToString(), back.ShareEventArgs.ToString());
            Assert.Equal(monitor.MonitorCoordinates.Right, back.ShareEventArgs.SharingMonitor.MonitorCoordinates.Right);
            Assert.Equal(2, back.ShareEventArgs.RemoteScreenId);
            Assert.True(back.ShareEventArgs.StreamerType == StreamerType.GDI && back.ShareEventArgs.IsPresentAnApp);
            Assert.Empty(back.ShareEventArgs.SharingApplications);
            // A default ShareEventArgs has no monitor, and its text shows NULL for the monitor
            // fields.
            Assert.Contains("Sharing Monitor:  NULL Sharing Monitor Top:  NULL ", new ShareEventArgs().ToString());
        }
    }
}

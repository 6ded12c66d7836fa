using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Intel.CFC.Screen.ExtendedDisplay;

namespace Intel.CFC.Screen
{
    /// <summary>
    /// What a screen capture gives: the region and its pixels.
    /// </summary>
    public class DeltaBlock
    {
        public Rectangle Region { get; set; }
        public byte[] Pixels { get; set; }
    }

    /// <summary>
    /// Screen information and capture, as callers depend on it.
    /// </summary>
    public interface IScreenManager
    {
        void ChangeDisplayOrientationToLandScape();
        bool GetScreenCap(Rectangle regionToCapture, ref DeltaBlock capturedData);
        List<MonitorInformation> GetMonitors();
        MonitorInformation GetPrimaryMonitorInfo();
        MonitorInformation GetVirtualMonitorInfo();
        bool GetSizeOfActiveWindow(Process sharedApp, out Rectangle bounds);
        bool IsAnImmersiveProcess(IntPtr hProcess);
        IntPtr GetWindowRectangle(IntPtr hWnd, ref ScreenFunctions.wRect rect);
        int GetDisplaysConnected();
    }

    /// <summary>
    /// Which streamer sends the shared screen.
    /// </summary>
    public enum StreamerType
    {
        Desktop,
        WebRTC,
        GDI
    }

    /// <summary>
    /// Whether a whole monitor or applications are shared.
    /// </summary>
    public enum SharingMode
    {
        Monitor,
        Application
    }

    /// <summary>
    /// Sends the shared screen.
    /// </summary>
    public class DesktopStreamer
    {
    }

    public class WebRTCDesktopStreamer : DesktopStreamer
    {
    }

    public class GDIDesktopStreamer : DesktopStreamer
    {
    }
}

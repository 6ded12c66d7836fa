/*
 * Implements the screen manager interface by passing each call straight to static ScreenFunctions
 * helpers, so the class keeps no state of its own. The primary and virtual monitor lookups call
 * GetMonitors again each time and filter the fresh list by a flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Intel.CFC.Screen.ExtendedDisplay;

namespace Intel.CFC.Screen
{
    public class NativeScreenManager : IScreenManager
    {
        public void ChangeDisplayOrientationToLandScape()
        {
            ScreenFunctions.ChangeDisplayOrientationToLandScape();
        }

        public bool GetScreenCap(Rectangle regionToCapture, ref DeltaBlock capturedData)
        {
            return ScreenFunctions.GetScreenCap(regionToCapture, ref capturedData);
        }

        public List<MonitorInformation> GetMonitors()
        {
            return ScreenFunctions.GetMonitors();
        }

        public MonitorInformation GetPrimaryMonitorInfo()
        {
            // If several monitors report IsPrimary, only the first in list order is returned; if
            // none does, the result is the type's default value.
            return GetMonitors().FirstOrDefault(x => x.IsPrimary);
        }

        public MonitorInformation GetVirtualMonitorInfo()
        {
            // Uses the same first-match rule, keyed on the virtual extended display flag instead.
            return GetMonitors().FirstOrDefault(x => x.IsVirtualExtendedDisplay);
        }

        public bool GetSizeOfActiveWindow(Process sharedApp, out Rectangle bounds)
        {
            return ScreenFunctions.GetSizeOfActiveWindow(sharedApp, out bounds);
        }

        public bool IsAnImmersiveProcess(IntPtr hProcess)
        {
            return ScreenFunctions.IsImmersiveProcess(hProcess);
        }

        public IntPtr GetWindowRectangle(IntPtr hWnd, ref ScreenFunctions.wRect rect)
        {
            return ScreenFunctions.GetWindowRect(hWnd, ref rect);
        }

        public int GetDisplaysConnected()
        {
            return ScreenFunctions.GetDisplayDevicesCount();
        }
    }
}

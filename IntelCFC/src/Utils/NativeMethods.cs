using System;
using System.Runtime.InteropServices;

namespace Intel.CFC.Utils
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Windows only: copies a firmware table into the buffer, or with a null buffer returns
        /// the size it needs.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int GetSystemFirmwareTable(int firmwareTableProviderSignature, int firmwareTableID, IntPtr firmwareTableBuffer, int bufferSize);
    }
}

/*
 * Declares P/Invoke entry points in gdi32 and user32 for window handles and device contexts.
 * GetDeviceCaps takes a DeviceCap member cast to int as its index.
 */
namespace SetUp.Utils
{
    using System;
    using System.Runtime.InteropServices;

    public static class Win32Apis
    {
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        /// <summary>
        /// With SetLastError set, a caller can read the Win32 error through
        /// Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetClientRect(IntPtr hwnd, out RECT lpRect);
        /// <summary>
        /// A DC taken from GetDC must be freed with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        /// <summary>
        /// Takes the same window handle that was passed to GetDC along with the DC it returned.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr DestroyWindow(IntPtr hWnd);
    }

}

using System.Runtime.InteropServices;

namespace SetUp.Utils
{
    /// <summary>
    /// Win32 RECT, filled by Win32Apis.GetClientRect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}

using System;
using System.Runtime.InteropServices;

namespace SetUp.ViewModel
{
    /// <summary>
    /// Native entry points: the connection state from the system's wininet.dll, the company name
    /// and main window from the host's FeaturesBridge.dll.
    /// </summary>
    static class NativeExternMethods
    {
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCompanyName();

        [DllImport("FeaturesBridge.dll")]
        public static extern IntPtr GetQBMainWindow();
    }
}

using System.Runtime.InteropServices;
using System.Text;

namespace SetUp.Utils
{
    /// <summary>
    /// P/Invoke entry points into the host's FeaturesBridge.dll for the company file's preferences.
    /// </summary>
    static class NativeMethods
    {
        /// <summary>
        /// The host writes the value into retVal, which must hold at least 500 characters.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void ReadPreferencesFromDB(string key, StringBuilder retVal, bool flag);

        [DllImport("FeaturesBridge.dll")]
        public static extern void WritePreferencesToDB(string key, string value, bool flag);
    }
}

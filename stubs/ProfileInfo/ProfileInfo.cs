// Stand-in for the host's info COM library (the namespace the caller names): install facts from the
// [ProfileInfo] section of the ManagedConfigEngine settings file.
using ManagedConfigEngine;

namespace QuickBooksInfoLib
{
    public class ProfileInfo
    {
        /// <summary>JSON with VersionYear and Release.</summary>
        public string InstallationInfo
        {
            get
            {
                return "{\"VersionYear\":\"" + Json("VersionYear") + "\",\"Release\":\"" + Json("Release") + "\"}";
            }
        }

        private static string Json(string key)
        {
            string value = ConfigEngine.Instance.GetValue("ProfileInfo", key) ?? string.Empty;
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }

    public class ProfileInfo2
    {
        public string QBFlavor
        {
            get { return ConfigEngine.Instance.GetValue("ProfileInfo", "Flavor"); }
        }
    }
}

// Stand-in for the host's ManagedCommon.Utils: config flags and help links come from the
// ManagedConfigEngine settings file.
using ManagedConfigEngine;

namespace ManagedCommon.Utils
{
    public class ProxyToQb
    {
        /// <summary>True when the setting is "1" or "true".</summary>
        public bool ReadConfigFlag(string section, string key)
        {
            string value = ConfigEngine.Instance.GetValue(section, key);
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class QBURLBundleProxy
    {
        /// <summary>Sets url to the help link of the article ([HelpURLs] in the settings); leaves it unchanged when none is set.</summary>
        public static void GetHelpUrl(string articleId, ref string url, string context = null)
        {
            string value = ConfigEngine.Instance.GetValue("HelpURLs", articleId);
            if (!string.IsNullOrEmpty(value))
            {
                url = value;
            }
        }
    }

    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}

// Stand-in for the host's DataSyncUtils library: install facts from the [QBInformation] section of
// the ManagedConfigEngine settings file (null when not set; no key is made up).
using ManagedConfigEngine;

namespace DataSyncUtils
{
    public static class QBInformation
    {
        public static void SetRealmToBeUsedForSetup(string realmId)
        {
            ManagedCommon.Utils.Tracing.TraceMessage.Info("QBInformation: realm for set-up " + realmId);
        }

        public static string GetLicenseKey()
        {
            return ConfigEngine.Instance.GetValue("QBInformation", "LicenseKey");
        }

        public static string GetProductId()
        {
            return ConfigEngine.Instance.GetValue("QBInformation", "ProductId");
        }
    }
}

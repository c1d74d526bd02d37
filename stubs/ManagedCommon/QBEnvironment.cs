// Stand-in for the host's ManagedCommon environment: base URLs come from the [QBEnvironment]
// section of the ManagedConfigEngine settings file (null when not set).
using ManagedConfigEngine;

namespace ManagedCommon.QBEnvironment
{
    public class QBEnvironment
    {
        public static QBEnvironment CreateQBEnvironment()
        {
            return new QBEnvironment();
        }

        public string ReadBaseURLForKey(string key)
        {
            return ConfigEngine.Instance.GetValue("QBEnvironment", key);
        }
    }
}

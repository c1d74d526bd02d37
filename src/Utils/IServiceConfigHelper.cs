/*
 * Contract for supplying service endpoint URLs as strings and a request timeout in milliseconds.
 */
namespace SetUp.Utils
{
    public interface IServiceConfigHelper
    {
        string getAppConnectAssetURL();

        string getAppConnectRegisterURL();

        string getEBPiURL();

        int getTimeoutInMilliseconds();
    }
}

/*
 * States of the CRM integration window with explicit values; Error is zero, so it is the default.
 */
namespace SetUp.ViewModel
{
    public enum CRMIntegrationWindowState
    {
        CRMAddedForDifferentRealm = 5,
        CRMIntegrated = 4,
        CRMNotOpted = 1,
        CRMOpted = 2,
        CRMPendingIntegration = 3,
        Error = 0,
        NoInternet = 7,
        Processing = 8,
        RequiresOIISignIn = 6
    }
}

/*
 * States of the e-commerce integration window; explicit values keep Error at zero, the default.
 */
namespace SetUp.ViewModel
{
    public enum ECommerceIntegrationWindowState
    {
        ECommerceIntegrated = 2,
        ECommerceIntegrationPending = 1,
        Error = 0,
        NoInternet = 4,
        Processing = 5,
        RequiresOIISignIn = 3
    }
}

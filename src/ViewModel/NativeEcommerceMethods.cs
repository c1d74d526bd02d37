using System.Runtime.InteropServices;

namespace SetUp.ViewModel
{
    /// <summary>
    /// [DESCRIPTION] This class contains all the native ECommerce methods used in this coding.
    /// </summary>
    public class NativeEcommerceMethods
    {
        ///<Summary>
        ///<p>
        /// This function is used to capture all the Tracking events related to Ecommerce
        ///<p> 
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void ECommerceTracking(string strEcommerceEvent, string strEcommerceUserAction, string strEcommerceAcessPoint);
    }
}

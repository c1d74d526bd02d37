/*
 * Declares the native calls the set-up library makes into the host through FeaturesBridge.dll.
 * These cover company and licence details, the signed-in identity and realm, preferences and
 * settings, tracking events, host commands, and the host's own company creation and imports. Every
 * member except GetADRContent is a bare extern declaration with no managed logic. GetADRContent
 * wraps a private import and writes its result into the QuickSetupViewModel singleton, so that
 * view model's ADRContent is only current after the call. No import sets CharSet, so every string
 * parameter and return crosses as ANSI text in the system code page.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using SetUp.ViewModel;

namespace SetUp.Utils
{
    /// <summary>
    /// P/Invoke entry points into the host's FeaturesBridge.dll. Strings returned as string are
    /// allocated by the host and released by the marshaller; strings returned through a ref IntPtr
    /// are released with DeleteString. Every bool return is a one-byte bool on the native side.
    /// </summary>
    static class FEATURESBRIDGE
    {
        /// <summary>
        /// Without the I1 return attribute the marshaller would read a four-byte Win32 BOOL, and a
        /// one-byte native bool could then be read wrongly.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool CheckIdentityManagerOAuthTokensExist();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetOCDableAWSMigrationUrl(string sMsgContext);

        /// <summary>
        /// ulong crosses as an unsigned 64-bit integer, so the native parameter has to be 64 bits
        /// wide for the value to arrive intact.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackFormObjEvent(ulong code);

        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackLoginSync(string eventString);

        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackUserSelection(string eventString);

        [DllImport("FeaturesBridge.dll")]
        public static extern void getData();

        /// <summary>
        /// Int16 matches the parameter of SetPaafStatusFromESI below, so a status read here can be
        /// handed back unchanged.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern Int16 GetQPaafStatus();

        [DllImport("FeaturesBridge.dll")]
        public static extern void QBSetupChecksReminder();

        [DllImport("FeaturesBridge.dll")]
        public static extern int QBImportContacts(string strXML);

        [DllImport("FeaturesBridge.dll")]
        public static extern int StartWorksExecuteQBCommand(string cmd);

        [DllImport("FeaturesBridge.dll")]
        public static extern int StartWorksExecuteQBCommandDelayed(string cmd);

        [DllImport("FeaturesBridge.dll")]
        public static extern int StartWorksLaunchBrowser(string url);

        [DllImport("FeaturesBridge.dll")]
        public static extern int StartWorksCustomSalesForm();

        [DllImport("FeaturesBridge.dll")]
        public static extern int QBLaunchPadWin();

        [DllImport("FeaturesBridge.dll")]
        public static extern int StartWorksWin();

        [DllImport("FeaturesBridge.dll")]
        public static extern int QBImportItems(string strXML, int rbType);

        [DllImport("FeaturesBridge.dll")]
        public static extern void ShowQBMessageWithLink(string msg);

        [DllImport("FeaturesBridge.dll")]
        public static extern int QBImportAccounts(string strXML);

        /// <summary>
        /// Only a pointer to the first element of deselectedCOA reaches the host, so len must carry
        /// the count; for example, new int[] { 5, 9 } needs len 2, and the host sample's
        /// update-company case passes an empty array with len 0.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern int CreateCompany(string companyName, string businessInfoxmlString, int[] deselectedCOA, int len, IntPtr hParent);

        [DllImport("FeaturesBridge.dll")]
        public static extern void LaunchCustomBrowserForRSL(string url, string browserName);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetEIN();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetLegalState();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetLegalCity();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetLegalZip();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCompanyName();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCompanyFilePath();

        [DllImport("FeaturesBridge.dll")]
        public static extern int SaveCompanyInfo(string businessInfoxmlString);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetCompanyState(string state);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetPaafStatusFromESI(Int16 paafStatus);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetIPNPaymentInfoFromESI(Int16 ipnPaymentInfoStatus);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetIpnEmail(string ipnEmailId);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetPaafMerchantOrderID(long orderID);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetMerchantOrderID(string orderID);

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UserHasMAS();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UserHasKeyEnterCheckService();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UserHasCheckScanService();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetSPAStatus();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetIndustryName();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetLegalAddress();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetPhoneNumber();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCompanyType();

        [DllImport("FeaturesBridge.dll")]
        public static extern void PAAFEventTracker(uint eventCode);

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsPaaFEnabled();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsMASEnable();

        [DllImport("FeaturesBridge.dll")]
        public static extern void HideLoginIconOnSuccessfulSignin();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool CanShowIPPWindow();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsSupportedSKUForEcosysytem();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsAdminUser();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetFlavor();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetSKU();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetDefaultFilePath();

        /// <summary>
        /// Imported under another managed name so the public GetADRContent below can reuse the
        /// export's name while returning bool instead of the text.
        /// </summary>
        [DllImport("FeaturesBridge.dll", EntryPoint = "GetADRContent")]
        private static extern string GetADRText(string file);

        /// <summary>
        /// Leaves the host's text for the named addendum file in QuickSetupViewModel.Instance.ADRContent
        /// (null when the host has none) and reports whether there was one.
        /// </summary>
        public static bool GetADRContent(string file)
        {
            // A null native pointer comes back as null here rather than as an empty string.
            string content = GetADRText(file);
            // Written even when null, so text from an earlier file does not linger: a call for a
            // file with no text clears ADRContent.
            QuickSetupViewModel.Instance.ADRContent = content;
            // The bool only tells whether the host returned any text; callers read the text itself
            // from the view model.
            return content != null;
        }

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool QuickSetupInitializeMiscFields();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsDataSyncSetupComplete();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsSampleCompanyFile();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsSingleLicense();

        /// <summary>
        /// The bool return and userId are separate results: the host writes a raw native pointer
        /// into userId, which the caller reads and then hands to DeleteString.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetQBInstalledEmailId(string licenseNumber, ref IntPtr userId);

        /// <summary>
        /// Meant only for pointers received through ref IntPtr; giving it memory the marshaller has
        /// already released for a string return would free the same memory twice.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void DeleteString(IntPtr str);

        /// <summary>
        /// keyValue follows the same ref IntPtr pattern as userId above, so its text needs
        /// DeleteString after it has been read.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void GetQBInfoPrivateProfileString(string keySection, string keyName, ref IntPtr keyValue);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetMasterAccountId();

        [DllImport("FeaturesBridge.dll")]
        public static extern void OpenURLinQBBrowser(string pParam);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetSBSSettingsFor(string pParam);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetRealmId();

        [DllImport("FeaturesBridge.dll")]
        public static extern void OpenURLinWPFBrowser(string pParam);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetIPPEmail();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCompanyFileAuthId();

        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackOIIRealmMerge(string message);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetTheAccountEmailID(string emailID);

        /// <summary>
        /// With ref string the caller's text goes in, and whatever the host leaves in the parameter
        /// comes back as a new managed string assigned to adminEmailId.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void GetTheAdminEmailID(ref string adminEmailId);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetIAMUserId();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool OIIDuringCreateCompany();

        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsGuestUserWorkflowDisabledFromDCE();

        [DllImport("FeaturesBridge.dll")]
        public static extern void UpdateCFFactToEmpty(string actName);

        [DllImport("FeaturesBridge.dll")]
        public static extern void UpdateFactsForTracking(int field, string value);

        [DllImport("FeaturesBridge.dll")]
        public static extern void UpdateOIISkipCount(string userId, string frequency);

        [DllImport("FeaturesBridge.dll")]
        public static extern void SetOwnersEmailIDFromPrefs(string emailId);

        [DllImport("FeaturesBridge.dll")]
        public static extern void clearOIILastLoggedInDate();

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetMMAUserIdOfRealm();

        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackROAE(string message);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetQBDataFolder();

        /// <summary>
        /// These are the host's exports of these names, not kernel32's, because the import names
        /// FeaturesBridge.dll.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern int WritePrivateProfileString(string section, string key, string value, string filePath);

        /// <summary>
        /// retVal is passed as a writable buffer, so size should not exceed retVal.Capacity; for
        /// example, new StringBuilder(256) goes with size 256.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// The bool is the host's result for setting prefName; GetCFPreferenceValues below reads
        /// the stored value back as text.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetCFPreferenceValues(string prefName, string value);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetCFPreferenceValues(string prefName);

        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackESDScreenEventsMsg(string message);

        [DllImport("FeaturesBridge.dll")]
        public static extern string GetAceVariableValue(string aceVariable);

        /// <summary>
        /// The result arrives as one byte like the other bool returns, so unlike the string from
        /// GetAceVariableValue it can never be null.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool EvaluateAceExpression(string expression);

        [DllImport("FeaturesBridge.dll")]
        public static extern void ShowBubbleUnderHelpMenu();

        /// <summary>
        /// Like the other Track calls it returns nothing, so the library cannot tell whether the
        /// host recorded the message.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        public static extern void TrackOAuth2Info(string message);
    }
}

/*
 * Holds shared string and character keys, an error code, and two enums for login modes and
 * tracking events. Callers use these names instead of literals, so the values here must match
 * whatever reads or stores them.
 */
namespace SetUp.Utils
{
    public static class Constants
    {
        /// <summary>
        /// COLON and SEMICOLON are chars, not strings, so they fit char-based calls such as Split.
        /// </summary>
        public const char COLON = ':';
        public const string COMPANYFILECREATE = "CompanyfileCreate";
        public const string CREATE_COMPANY_TRACKING = "CREATECOMPANY";
        /// <summary>
        /// This constant and the other folder names contain spaces and capitals exactly as written,
        /// so comparisons against them must match that text.
        /// </summary>
        public const string DELETED_ITEMS = "Deleted Items";
        /// <summary>
        /// A negative int constant, so it equals only error values held as signed 32-bit integers.
        /// </summary>
        public const int ERRORCODE_PASSWORD_CANCEL = -2147221229;
        public const string OIIFILEOPEN = "OIIFILEOPEN";
        public const string OIIREALMMANAGMENT = "REALMMANAGEMENT";
        public const string PUBLIC_FOLDERS = "Public Folders";
        /// <summary>
        /// Its value is just "Frequency", which is a different key from RemindMeFrequency's value
        /// "RemindMeFrequency".
        /// </summary>
        public const string RealmManagementRemindMeFrequency = "Frequency";
        public const string RemindMeFrequency = "RemindMeFrequency";
        public const string SEARCH_FOLDERS = "Search Folders";
        public const char SEMICOLON = ';';
        public const string SYNCH_ISSUES = "Sync Issues";
        /// <summary>
        /// The value "IsSKipCountEnabled" differs in letter case from the constant's name; use the
        /// constant rather than retyping either spelling.
        /// </summary>
        public const string IsSKIpCntEnabled = "IsSKipCountEnabled";
        /// <summary>
        /// The members have no explicit values, so they number 0 to 9 in the order listed and
        /// MODE_NEW_COMPANY is the default. Inserting or reordering a member changes every later
        /// value.
        /// </summary>
        public enum IPPLOGIN_MODE
        {
            MODE_NEW_COMPANY,
            MODE_UPGRADE_NEWSTATE_NOIAM_NOSYNC,
            MODE_UPGRADE_STATE_NOIAM_SYNCEXIST,
            MODE_UPGRADE_STATE_IAMEXIST_NOSYNC,
            MODE_CATCH_ALL_NEWSTATE_NOIAM_NOSYNC,
            MODE_CATCH_ALL_STATE_NOIAM_SYNCEXIST,
            MODE_CATCH_ALL_STATE_IAMEXIST_NOSYNC,
            MODE_IAMEXIST_SYNCEXIST,
            MODE_LOGIN_ONLY,
            MODE_NUDGETO_LOGIN
        }

        /// <summary>
        /// Backed by ulong, with each value set explicitly in mixed hex and decimal. The 69 members
        /// cover every integer from 0x25 (37) to 0x69 (105) exactly once. They are listed
        /// alphabetically, so numeric order differs. No member is zero, so default(TrackingCode)
        /// has no name.
        /// </summary>
        public enum TrackingCode : ulong
        {
            AddBankAcctCancel = 0x3cL,
            AddBankAcctContinue = 0x3bL,
            AddBankAcctOrderChecksNotNow = 0x39L,
            AddBankAcctOrderChecksRemindMe = 0x38L,
            AddBankAcctOrderNow = 0x3aL,
            AddBankAcctsLinkClick = 0x29L,
            AddItemsCancel = 0x37L,
            AddItemsContinue = 0x36L,
            AddItemsInventory = 0x35L,
            AddItemsLinkClick = 0x27L,
            AddItemsNonInventoryPart = 0x34L,
            AddItemsService = 0x33L,
            AddPeopleLinkClick = 0x25L,
            /// <summary>
            /// For example, 93 is 0x5D, which falls between ESIOnBehalfOf (0x5C) and
            /// ESIForgotPasswordLink (0x5E).
            /// </summary>
            ESIBackToLogin = 93L,
            ESIBusinessCtEmailChange = 0x62L,
            ESIForgotPasswordLink = 0x5eL,
            ESIIPPDown = 0x67L,
            ESIInternetDown = 0x68L,
            ESIOnBehalfOf = 0x5cL,
            ESIOptoutSync = 0x5fL,
            ESIOptforSync = 0x60L,
            ESIResetPassword = 100L,
            ESIRetryStep = 0x66L,
            ESISkipStep = 0x65L,
            ESISyncLoginBack = 0x61L,
            ImportContactsCancelClick = 50L,
            ImportContactsContinueClick = 0x31L,
            ImportContactsFromExcelOrManual = 0x30L,
            ImportContactsFromGmail = 0x2fL,
            ImportContactsFromOutlook = 0x2dL,
            ImportContactsFromYahoo = 0x2eL,
            QuickBooksSetupBackToBusinessInfo = 0x5bL,
            QuickBooksSetupBackToHome = 90L,
            QuickBooksSetupCreateCompanyFile = 0x56L,
            QuickBooksSetupExpressStart = 80L,
            QuickBooksSetupGuidedStart = 0x4fL,
            QuickBooksSetupHelpLinkClick = 0x58L,
            QuickBooksSetupOpenExistingFile = 0x51L,
            QuickBooksSetupOthers = 0x53L,
            QuickBooksSetupPreviewYourSettings = 0x55L,
            QuickBooksSetupQuicken = 0x52L,
            QuickBooksSetupSeeDescriptions = 0x59L,
            QuickBooksSetupChangeLocation = 0x57L,
            QuickBooksSetupVideoLinkClick = 0x54L,
            QuickStartBackupLinkClick = 0x4aL,
            QuickStartCheckRegisterLinkClick = 0x4cL,
            QuickStartCreateInvoicesLinkClick = 0x40L,
            QuickStartDownloadTxnLinkClick = 0x48L,
            QuickStartEnterBillsLinkClick = 0x43L,
            QuickStartEnterSalesReceiptsLinkClick = 0x41L,
            QuickStartGetAroundQuickBooksLinkClick = 0x4bL,
            QuickStartGetStartedRightLinkClick = 0x45L,
            QuickStartGoToSetup = 0x3dL,
            QuickStartLearnCenterTutorials = 0x4eL,
            QuickStartNewUserResourceCenterLinkClick = 70L,
            QuickStartRunReportLinkClick = 0x49L,
            QuickStartTopMistakesToAvoidLinkClick = 0x47L,
            QuickStartTrackMoneyInVideoLinkClick = 0x3eL,
            QuickStartTrackMoneyOutVideoLinkClick = 0x3fL,
            QuickStartViewCustomersLinkClick = 0x42L,
            QuickStartViewVendorsLinkClick = 0x4dL,
            QuickStartWriteChecksLinkClick = 0x44L,
            SeeHowAddBanksAcctsVideoLinkClick = 0x2aL,
            SeeHowAddItemsVideoLinkClick = 40L,
            SeeHowAddPeopleVideoLinkClick = 0x26L,
            SeeHowEasyLinkClick = 0x2cL,
            StartWorkLinkClick = 0x2bL,
            UpgradeLaunch = 0x69L,
            UpgradeSyncCheckBox = 0x63L
        }
    }
}

/*
 * Holds a process-wide window handle for the Setup instance plus fixed display strings for ESI
 * integration. The strings cover account types, company types for the default list and for the CA_
 * and UK_ prefixed lists, UK VAT schemes and one industry name. The handle is a static field that
 * starts as IntPtr zero and can be read or replaced by any caller without locking. Code that
 * compares against these strings must use the exact constants, because matching is by text.
 */
using System;

namespace SetUp.Utils
{
    /// <summary>
    /// Contains mapping constants for ESI integrations
    /// </summary>
    public static class ESIConstants
    {
        /// <summary>
        /// ParentHWND of Setup instance
        /// </summary>
        private static IntPtr qbParent = new IntPtr(0);
        /// <summary>
        /// A static property shared by every caller in the process; the last value set wins.
        /// </summary>
        public static IntPtr QBParent
        {
            get
            {
                return qbParent;
            }
            set
            {
                qbParent = value;
            }
        }

        /// <summary>
        /// Account type for ESI Integration
        /// </summary>
        public const string AccountType_Income = "Income";
        public const string AccountType_FixedAsset = "Fixed Asset";
        public const string AccountType_CostofGoodsSold = "Cost of Goods Sold";
        public const string AccountType_Expense = "Expense";

        #region Constants used to set Inc/Exc acnt TypeValue to QB

        public const string AccountType_OtherIncome = "Other Income";
        public const string AccountType_OtherExpense = "Other Expense";
        public const string AccountType_OtherCurrentAsset = "Other Current Asset";

        #endregion

        public const string AccountType_Other = "Other";

        #region QB UI Order

        /// <summary>
        /// Within each prefix, the company type constants are listed in the order the comment
        /// heading names.
        /// </summary>
        public const string CompanyType_SoleProprietor = "Sole Proprietorship";
        public const string CompanyType_PartnershiporLLP = "Partnership or LLP";
        public const string CompanyType_LLCSingleMemberForm1040 = "Single-Member LLC (Form-1040)";
        public const string CompanyType_LLCMultiMemberForm1065 = "Multi-Member LLC (Form-1065)";
        public const string CompanyType_Corporation = "Corporation";
        public const string CompanyType_SCorporation = "S Corporation";
        public const string CompanyType_NonProfit = "Non-Profit";
        public const string CompanyType_Other = "Other / None";

        /// <summary>
        /// This heading is separate from the two LLC entries above it, which carry their own full
        /// text.
        /// </summary>
        public const string CompanyType_LLCHeading = "LLC";

        /// <summary>
        /// Several CA_ values share text with the default list, such as "Sole Proprietorship" and
        /// "Corporation". CA_CompanyType_Other is "Other/None" without spaces, while
        /// CompanyType_Other is "Other / None", so the two do not compare equal.
        /// </summary>
        public const string CA_CompanyType_SoleProprietor = "Sole Proprietorship";
        public const string CA_CompanyType_Partnership = "Partnership";
        public const string CA_CompanyType_Corporation = "Corporation";
        public const string CA_CompanyType_NonProfit = "Non-Profit";
        public const string CA_CompanyType_Charity = "Charity";
        public const string CA_CompanyType_Other = "Other/None";

        public const string UK_CompanyType_SoleTrader = "Sole Trader";
        public const string UK_CompanyType_Partnership = "Partnership";
        public const string UK_CompanyType_Company = "Company - Limited liability or unlimited";
        public const string UK_CompanyType_NonProfit = "Non-Profit";
        public const string UK_CompanyType_Other = "Other/None";

        /// <summary>
        /// Used for the no-VAT case, next to the two named VAT schemes.
        /// </summary>
        public const string UK_Vat_NotCharged = "None";
        public const string UK_VatScheme_Standard = "Standard Scheme";
        public const string UK_VatScheme_FlatRate = "Flat Rate Scheme";
        #endregion

        public const string IndustryAccount_GeneralService = "General Service-based Business";
    }
}

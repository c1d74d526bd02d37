using SetUp.Utils;

namespace SetUp.ViewModel
{
    /// <summary>
    /// State shared by the screens of the company set-up interview. The edition (SKU), flavor and
    /// default folder come from the host when the instance is made.
    /// </summary>
    public class QuickSetupViewModel
    {
        private static QuickSetupViewModel m_Instance;

        public static QuickSetupViewModel Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new QuickSetupViewModel();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Flavor of the running edition, for example "accountant"; "" when the host gives none.
        /// </summary>
        public string _flavor;

        /// <summary>
        /// Set while leaving the interview should ask the user first.
        /// </summary>
        public bool showWarn;

        public string SKU { get; set; }
        public string interviewADR { get; set; }
        public string starterFilesADR { get; set; }

        /// <summary>
        /// Text left by the last FEATURESBRIDGE.GetADRContent call.
        /// </summary>
        public string ADRContent { get; set; }
        public string defaultFilePath { get; set; }
        public string FileName { get; set; }

        private QuickSetupViewModel()
        {
            _flavor = ProxyToQB.GetFlavor() ?? "";
            try
            {
                SKU = FEATURESBRIDGE.GetSKU() ?? "";
                defaultFilePath = FEATURESBRIDGE.GetDefaultFilePath();
            }
            catch (System.Exception ex)
            {
                SKU = "";
                ManagedCommon.Utils.Tracing.TraceMessage.Error("QuickSetupViewModel: Error reading the edition from the host:" + ex);
            }
        }
    }
}

namespace SetUp.Windows
{
    /// <summary>
    /// One industry of the interview addendum, as the industry list shows it. ChartAcName is the
    /// name of the industry's chart of accounts, which is the ID of its StarterFile.
    /// </summary>
    public class Industry
    {
        public Industry(string industryName, string isSubIndustry, string chartAcName, string type)
        {
            IndustryName = industryName;
            ChartAcName = chartAcName;
        }

        public string IndustryName { get; private set; }
        public string ChartAcName { get; private set; }
    }
}

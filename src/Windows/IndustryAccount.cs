namespace SetUp.Windows
{
    /// <summary>
    /// One row of the chart of accounts the industry list shows next to the chosen industry: an
    /// account, or a group heading (type "Head").
    /// </summary>
    public class IndustryAccount
    {
        public IndustryAccount(int id, string accountName, string type, string group)
        {
            AccountName = accountName;
        }

        public string AccountName { get; private set; }
    }
}

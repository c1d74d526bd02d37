namespace SetUp.ViewModel
{
    /// <summary>
    /// One entry of the dashboard's "remind me" list: the text shown and the number of days until
    /// the next reminder (0 every time, -1 never).
    /// </summary>
    public class ReminderItem
    {
        public ReminderItem(string displayText, int numberOfDays)
        {
            DisplayText = displayText;
            NumberOfDays = numberOfDays;
        }

        public string DisplayText { get; private set; }

        public int NumberOfDays { get; private set; }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace SetUp.Windows
{
    /// <summary>
    /// First screen of the company set-up interview: the user says whether the file is set up
    /// for themselves or for someone else, and Next hands the choice to ESIMainUserControl.
    /// </summary>
    public partial class SetupScreenUserControl : UserControl
    {
        public event btn_QuickSetup_ScreenChanged ScreenChanged;

        public SetupScreenUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user chose to set up the file for someone else.
        /// </summary>
        public bool IsSetUpFileForOthersFlow()
        {
            return rdb_ForSomeoneElse.IsChecked == true;
        }

        private void btn_QuickSetup_Click(object sender, RoutedEventArgs e)
        {
            if (ScreenChanged != null)
            {
                ScreenChanged(sender, e);
            }
        }
    }
}

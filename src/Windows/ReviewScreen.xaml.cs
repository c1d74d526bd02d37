using System.Windows;
using System.Windows.Controls;

namespace SetUp.Windows
{
    /// <summary>
    /// Review step of the interview: Back and Create Company File are handed to
    /// ESIMainUserControl through the two navigation events.
    /// </summary>
    public partial class ReviewScreen : UserControl
    {
        public event btnBack_ReviewScreenNavigate BackScreenNavigation;
        public event btnCreateCompany_ReviewScreenNavigate NextScreenNavigation;

        public ReviewScreen()
        {
            InitializeComponent();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (BackScreenNavigation != null)
            {
                BackScreenNavigation(sender, e);
            }
        }

        private void btnCreateCompany_Click(object sender, RoutedEventArgs e)
        {
            if (NextScreenNavigation != null)
            {
                NextScreenNavigation(sender, e);
            }
        }
    }
}

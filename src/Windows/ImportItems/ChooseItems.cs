/*
 * A user control that lets the user pick which type of item to add, using three radio buttons, and
 * reports that choice to the host items screen. The host hands itself in through SetUpItemsScreen,
 * which also keeps the host's continue button. SelectedType reads the buttons, sends one tracking
 * event for the chosen type through the proxy, and returns the matching ChosenRadioButton value.
 */
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using static SetUp.Utils.Constants;

namespace SetUp.Windows.ImportItems
{
    /// <summary>
    /// Interaction logic for ChooseItems.xaml
    /// </summary>
    public partial class ChooseItems : UserControl
    {

        // reference to the main actual screen as a whole
        private SetUpItems mainItemsScreen;

        // reference to the continue button...
        private Button continueButton;

        private ProxyToQB m_proxyToQB = new ProxyToQB();

        // interface for setting the actual screen
        public SetUpItems SetUpItemsScreen
        {
            // Write-only, so the control cannot read the host back through this property. The
            // host's continueButton is read at the moment of assignment, so the host must already
            // have that button set.
            set
            {
                this.mainItemsScreen = value;
                this.continueButton = this.mainItemsScreen.continueButton;
            }
        }

        public ChooseItems()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The checks run in order: service first, then non-inventory. If neither is checked, the
        /// result is inventory, whether or not the inventory button is checked. Each call logs
        /// exactly one tracking event, so calling it again logs again.
        /// </summary>
        public SetUpItems.ChosenRadioButton SelectedType()
        {
            var chosenRadioButton = SetUpItems.ChosenRadioButton.SERV_BTN;
            if (serviceButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.AddItemsService);
                chosenRadioButton = SetUpItems.ChosenRadioButton.SERV_BTN;
            }
            else if (nonInvButton.IsChecked == true)
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.AddItemsNonInventoryPart);
                chosenRadioButton = SetUpItems.ChosenRadioButton.NONINV_BTN;
            }
            else
            {
                m_proxyToQB.TrackFormObjEvent(TrackingCode.AddItemsInventory);
                chosenRadioButton = SetUpItems.ChosenRadioButton.INVBTN;
            }


            return chosenRadioButton;

        }



    }
}

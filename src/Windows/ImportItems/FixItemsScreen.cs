/*
 * A screen that shows how many imported items are resolved and how many are still duplicated, and
 * saves the resolved items to QuickBooks. Both Fix buttons open a DuplicateItems dialog bound to
 * one of the view model's duplicate lists. After the dialog returns, the counters are refreshed.
 * saveQBItems serializes the view model's Items to XML, passes it with the chosen item type to the
 * proxy, and reloads view model data after a successful save.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using SetUp.Utils;
using SetUp.ViewModel;

namespace SetUp.Windows.ImportItems
{
    /// <summary>
    /// Interaction logic for FixItemsScreen.xaml
    /// </summary>
    public partial class FixItemsScreen : UserControl
    {
        // reference to the main actual screen as a whole
        private SetUpItems mainItemsScreen;

        public FixItemsScreen()
        {
            this.InitializeComponent();
        }

        // interface for setting the actual screen
        public SetUpItems SetUpItemsScreen
        {
            set
            {
                this.mainItemsScreen = value;
            }
        }

        /// <summary>
        /// Does nothing unless this screen is visible and there is at least one item. The chosen
        /// type goes to the proxy as the enum's integer value. False when the host refuses them.
        /// </summary>
        public bool saveQBItems(SetUpItems.ChosenRadioButton rbType)
        {
            // The ItemList wrapper exists so that XmlSerializer can write the whole array under
            // one root.
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                if (SetUpTasksWPFViewModel.Instance.Items.Count > 0)
                {
                    ItemList lstItems = new ItemList();
                    lstItems.AllItems = SetUpTasksWPFViewModel.Instance.Items.ToArray();

                    String strXml = null;
                    MemoryStream memStream = new MemoryStream();
                    XmlSerializer xser = new XmlSerializer(typeof(ItemList));
                    // The writer emits UTF-8 into memStream, and the same bytes are then decoded
                    // back into a string.
                    XmlTextWriter xtw = new XmlTextWriter(memStream, Encoding.UTF8);

                    xser.Serialize(xtw, lstItems);
                    memStream = (MemoryStream)xtw.BaseStream;
                    strXml = this.UTF8ByteArrayToString(memStream.ToArray());
                    // Drops any text before the first "<Items", such as the XML declaration, so
                    // that the proxy receives only the element markup. If "<Items" does not occur,
                    // IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
                    int startPos = strXml.IndexOf("<Items");
                    strXml = strXml.Substring(startPos);

                    ProxyToQB proxy_to_qb = new ProxyToQB();
                    if (!proxy_to_qb.SaveQBItems(strXml, (int)rbType))
                    {
                        MessageBox.Show("Adding of items failed", "Add Items");
                        return false;
                    }
                    // Reload happens only after a successful save, so that the view model reflects
                    // what QuickBooks now holds.
                    SetUpTasksWPFViewModel.Instance.RaiseLoadData();
                }
            }
            return true;
        }

        private String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        /// <summary>
        /// The dialog type is set before the binding so that its header text is ready. The binding
        /// makes the dialog's DataContext the view model's DuplicateItemsFromSource, which the
        /// dialog reads when it loads. Counts are refreshed once showModalDialog returns.
        /// </summary>
        private void FixItemsSourceDuplicates_Click(object sender, RoutedEventArgs e)
        {
            DuplicateItems duplicateItems = new DuplicateItems();
            duplicateItems.DuplicateItemType = DuplicateTypeItem.FromSource;
            duplicateItems.SetBinding(DataContextProperty, new System.Windows.Data.Binding("DuplicateItemsFromSource") { Source = SetUpTasksWPFViewModel.Instance });
            SetupWindow.Instance.showModalDialog(duplicateItems);
            ModifyStatusText();
        }

        /// <summary>
        /// Same as the source-duplicates handler, but binds to DuplicateItemsFromQB and uses the
        /// QuickBooks wording.
        /// </summary>
        private void FixItemsQBDuplicates_Click(object sender, RoutedEventArgs e)
        {
            DuplicateItems duplicateItems = new DuplicateItems();
            duplicateItems.DuplicateItemType = DuplicateTypeItem.FromQB;
            duplicateItems.SetBinding(DataContextProperty, new System.Windows.Data.Binding("DuplicateItemsFromQB") { Source = SetUpTasksWPFViewModel.Instance });
            SetupWindow.Instance.showModalDialog(duplicateItems);
            ModifyStatusText();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ModifyStatusText();
        }

        /// <summary>
        /// Resolved count is the size of the main Items list. The two duplicate labels append fixed
        /// wording to each list's Count, for example 3 becomes "3 items are duplicates".
        /// </summary>
        private void ModifyStatusText()
        {
            ResolvedItems.Content = SetUpTasksWPFViewModel.Instance.Items.Count;
            TotalunresolvedItems.Content = SetUpTasksWPFViewModel.Instance.TotalUnresolvedItems;
            UnresolvedFromSource.Content = SetUpTasksWPFViewModel.Instance.DuplicateItemsFromSource.Count + " items are duplicates";
            UnresolvedFromQB.Content = SetUpTasksWPFViewModel.Instance.DuplicateItemsFromQB.Count + " items already exist in QuickBooks";
        }
    }
}

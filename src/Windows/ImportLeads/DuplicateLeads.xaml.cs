/*
 * Shows a dialog for editing lead names that clash, either within the import list or with names
 * already in QuickBooks, and folds the edited leads back into the main import list. The caller
 * sets DuplicateLeadType, which fills in the header texts, and binds DataContext to one of the
 * view model's duplicate collections. The Loaded handler reads that collection and draws a
 * separator under each group of equal names. On Continue, leads that have a name move from the
 * duplicate collection into ImportLeadsWPFViewModel.Instance.Leads, leads with empty names are
 * dropped, and the view model sorts everything into unique and duplicate lists again before the
 * window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using SetUp.ViewModel;
using LeadCenter.Model;
using SetUp.Utils;

namespace SetUp.Windows.ImportLeads
{
    public partial class DuplicateLeads : Window, System.ComponentModel.INotifyPropertyChanged
    {
        private DuplicateType _duplicateType;

        public DuplicateType DuplicateLeadType
        {
            get { return _duplicateType; }
            // Setting the type rewrites both header labels, so it must happen after
            // InitializeComponent. Any value other than FromSource gets the QuickBooks wording.
            set { _duplicateType = value; switch(_duplicateType) {
                case DuplicateType.FromSource:
                    HeaderText.Text = "Fix duplicate Lead Names.";
                    SubHeaderText.Text = "Each Lead Name must be unique. If you want to use a name more than once, vary it slightly.";
                    break;
                default:
                    HeaderText.Text = "These lead names are already in QuickBooks";
                    SubHeaderText.Text = "To keep a name more than once, you’ll need to vary the names slightly.";
                    break;
            }
                NotifyPropertyChanged("DuplicateLeadType");
            } }

        /// <summary>
        /// The collection being edited. It is read from DataContext on Loaded and again on
        /// Continue, because the opener supplies it through a binding.
        /// </summary>
        ObservableCollection<ImportedLead> _duplicateLeads;


        public DuplicateLeads()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(DuplicateLeads_Unloaded);
            this.Loaded += new RoutedEventHandler(DuplicateLeads_Loaded);
        }

        void DuplicateLeads_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext is expected to be an ObservableCollection<ImportedLead>; any other value
            // gives null here.
            _duplicateLeads = this.DataContext as ObservableCollection<ImportedLead>;
            UpdateDuplicateBorderLine();
        }
        
        void DuplicateLeads_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching both handlers on unload means the window no longer holds them. Removing a
            // newly created delegate works because delegates with the same target and method
            // compare equal.
            this.Loaded -= new RoutedEventHandler(DuplicateLeads_Loaded);
            this.Unloaded -= new RoutedEventHandler(DuplicateLeads_Unloaded);
        }

        /// <summary>
        /// Walks the list once, so a duplicate is found only when equal names sit next to each
        /// other. For names A, A, B: at index 1 the repeat clears row 1's border and count becomes
        /// 2; at index 2 the name changes with count 2, so row 1, the last A, gets the blue bottom
        /// line.
        /// </summary>
        private void UpdateDuplicateBorderLine()
        {

            string previousLead = "";
            int count = 0;

            for (int i = 0; i < _duplicateLeads.Count; i++)
            {
                   
                if (_duplicateLeads[i].LeadName != previousLead)
                 {
                    if (count > 1)
                        SetBorderBrush(i - 1);
                    previousLead = _duplicateLeads[i].LeadName;
                    count = 1;
                }
                else
                {
                    ResetBorderBrush(i);
                    count++;
                }
            }
        }

        private void SetBorderBrush(int row)
        {
            // Finds the first DataGrid under this window and the row container at the given index,
            // then draws a 2-pixel bottom border in a fixed blue.
            Control gridRow = WPFVisualTreeHelper.GetRow(WPFVisualTreeHelper.GetVisualChild<System.Windows.Controls.DataGrid>
                (this), row);
            gridRow.BorderBrush = new BrushConverter().ConvertFromString("#5E7ECC") as SolidColorBrush;
            gridRow.BorderThickness = new Thickness(0, 0, 0, 2);
        }

        private void ResetBorderBrush(int row)
        {
            Control gridRow = WPFVisualTreeHelper.GetRow(WPFVisualTreeHelper.GetVisualChild<System.Windows.Controls.DataGrid>
                (this), row);
            // Zero thickness hides the separator; the brush is left as it was.
            gridRow.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            // DataContext is read again so the collection used matches the current binding.
            _duplicateLeads = this.DataContext as ObservableCollection<ImportedLead>;
            // Order matters: edited leads must already be in Leads before resolveDuplicates drops
            // empty names and sorts everything again.
            resolveLeads();
            resolveDuplicates();
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
           this.Close();
        }
        /// <summary>
        /// to add the modified leads in the duplicate leads page to the import list which are unique names
        /// </summary>
        private void resolveLeads()
        {
            // Acts only while the dialog is visible and the list has items. A lead whose name is
            // still empty stays in the duplicate collection.
            if (this.Visibility == Visibility.Visible && _duplicateLeads.Count > 0)
            {
                // Iterates over a ToArray copy because the loop removes items from the collection
                // it walks.
                foreach (ImportedLead lead in _duplicateLeads.ToArray())
                {
                    if ((lead != null) && !(string.IsNullOrEmpty(lead.LeadName)))
                    {
                        _duplicateLeads.Remove(lead);
                        ImportLeadsWPFViewModel.Instance.Leads.Add(lead);
                    }
                }
            }
        }
        /// <summary>
        /// to remove the empty lead names after modification and if continue is chosen
        /// </summary>
        private void resolveDuplicates()
        {
            // Walks a copy again, since entries are removed while looping. A lead whose name was
            // cleared drops out of the import.
            foreach (ImportedLead lead in ImportLeadsWPFViewModel.Instance.Leads.ToArray())
            {
                if (string.IsNullOrEmpty(lead.LeadName))
                {
                    ImportLeadsWPFViewModel.Instance.Leads.Remove(lead);
                }
            }
            if (this.Visibility == Visibility.Visible)
            {
                // The re-resolve clears both duplicate lists, so the other list's leads go back into Leads too.
                ObservableCollection<ImportedLead> otherLeads = DuplicateLeadType == DuplicateType.FromSource ? ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromQB : ImportLeadsWPFViewModel.Instance.DuplicateLeadsFromSource;
                foreach (ImportedLead lead in otherLeads.ToArray())
                    ImportLeadsWPFViewModel.Instance.Leads.Add(lead);
                ImportLeadsWPFViewModel.Instance.resolveLeadsDuplicates();
            }
        }
        private void closeButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from travelling further up the element tree.
            e.Handled = true;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left button stays pressed.
            this.DragMove();
        }

        #region INotify
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void  NotifyPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}

/*
 * Grid of imported leads with a counter of how many leads have a non-empty name. The counter is
 * recounted from ImportLeadsWPFViewModel.Instance.Leads after a radio button click, after a
 * current-cell change and after every layout pass. The select-all button sets the counter from its
 * own DataContext value instead. CounterVisible raises PropertyChanged so bindings can show or
 * hide the counter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using SetUp.Utils;
using SetUp.Controls;
using System.Windows.Controls.Primitives;
using SetUp.ViewModel;
using LeadCenter.Model;

namespace SetUp.Windows.ImportLeads
{
    public partial class LeadGrid : UserControl, INotifyPropertyChanged
    {
        private Visibility _counterVisible;
        public Visibility CounterVisible { get { return _counterVisible; } set { _counterVisible = value; NotifyPropertyChanged("CounterVisible"); } }

        public LeadGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Finds the row holding the clicked radio button, selects it and clears the selection on
        /// the previously selected row's container. That container can be null, for example when
        /// the row isn't generated.
        /// </summary>
        void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.DataGridRow row = WPFVisualTreeHelper.FindVisualParent<System.Windows.Controls.DataGridRow>(sender as RadioButton);

            int newSelected = row.GetIndex();
            int oldSelected = dataGridImportedLeads.SelectedIndex;
            if (newSelected != oldSelected)
            {
                row.IsSelected = true;        
                //For deselection
                System.Windows.Controls.DataGridRow item = (System.Windows.Controls.DataGridRow)dataGridImportedLeads.ItemContainerGenerator.ContainerFromIndex(oldSelected);
                if (item != null)
                    item.IsSelected = false;
            }          

            int counter = 0;
            foreach (ImportedLead lead in ImportLeadsWPFViewModel.Instance.Leads)
            {
                if ((lead.LeadName != null) && (lead.LeadName.Length > 0))
                {
                    counter++;
                }
            }

            NameCounter.Text = counter.ToString();
        }

        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            Button sendingButton = (Button)sender;
            // The button's DataContext is a string. Only "Skip" is recognised, and it sets the
            // count to 0; any other value commits the pending edit and shows the total number of
            // rows.
            string selected = (string)sendingButton.DataContext;
            if (selected == null) return;
            int count;
            ObservableCollection<ImportedLead> dataContext = this.DataContext as ObservableCollection<ImportedLead>;
            count = dataContext.Count;
            if (selected == "Skip")
            {
                count = 0;
            }
            else
            {
                dataGridImportedLeads.CommitEdit();
            }
            // Marked handled so the click goes no further up the element tree.
            e.Handled = true;

            NameCounter.Text = count.ToString();
        }

      

        #region INotify
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        private void dataGridImportedLeads_CurrentCellChanged(object sender, EventArgs e)
        {
            // Commits the pending edit so the typed name reaches the bound lead before counting.
            this.dataGridImportedLeads.CommitEdit();
            UpdateLeadCount();
        }

        private void dataGridImportedLeads_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs after every layout pass, so it also replaces whatever SelectAllButton_Click
            // wrote to the counter.
            UpdateLeadCount();           
        }

        /// <summary>
        /// Counts leads that are non-null and have a non-empty name; for example, names "Ann", ""
        /// and null give 1.
        /// </summary>
        private void UpdateLeadCount()
        {
            int counter = 0;
            foreach (LeadCenter.Model.ImportedLead lead in ImportLeadsWPFViewModel.Instance.Leads)
            {
                if ((lead != null) && (lead.LeadName != null) && (lead.LeadName.Length > 0))
                {
                    counter++;
                }
            }

            NameCounter.Text = counter.ToString();
        }
    }
}

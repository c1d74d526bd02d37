/*
 * A modal window that lists duplicate items, either duplicated within the imported source or
 * already present in QuickBooks, and lets the user mark which ones to keep. The list comes from
 * the window's DataContext as an ObservableCollection of Item. It is read on Loaded to draw
 * separator lines between groups of rows that share a name. It is read again on Continue, when
 * items marked for import move into the view model's main Items list. Nameless entries are then
 * pruned and the view model's duplicate resolution runs again. DuplicateItemType picks the header
 * wording and must be set by the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SetUp.Utils;
using SetUp.ViewModel;
using DataGrid = System.Windows.Controls.DataGrid;

namespace SetUp.Windows.ImportItems
{
    /// <summary>
    /// Interaction logic for DuplicateItems.xaml
    /// </summary>
    public partial class DuplicateItems : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for DuplicateItemType; this field alone decides which header texts are
        /// shown.
        /// </summary>
        private DuplicateTypeItem _duplicateTypeItem;
        /// <summary>
        /// Cached DataContext list; null if the DataContext is not an
        /// ObservableCollection&lt;Item&gt;.
        /// </summary>
        private ObservableCollection<Item> _duplicateItems;

        public DuplicateTypeItem DuplicateItemType
        {
            get
            {
                return this._duplicateTypeItem;
            }
            // Any value other than FromSource, including FromQB, gets the "already in QuickBooks"
            // wording. The texts are written straight into the named XAML elements, so the setter
            // needs InitializeComponent to have run already.
            set
            {
                this._duplicateTypeItem = value;

                if (value == DuplicateTypeItem.FromSource)
                {
                    HeaderText.Text = "These items have duplicate names";
                    SubHeaderText.Text = "Each item name needs to be unique. To keep a name more than once, you’ll need to vary it slightly. E.g: Item_A, Item_B, etc.";
                }
                else
                {
                    HeaderText.Text = "These items are already in QuickBooks";
                    SubHeaderText.Text = "Mark the one you want to keep as an item.  Skip the one you don’t. To keep an item name more than once, you’ll need to vary the names slightly. E.g: Item_A, Item_B, etc.";
                }
                this.NotifyPropertyChanged("DuplicateItemType");
            }
        }

        public DuplicateItems()
        {
            InitializeComponent();

            this.Unloaded += DuplicateItems_Unloaded;
            this.Loaded += DuplicateItems_Loaded;
        }

        /// <summary>
        /// The DataContext is read here rather than in the constructor, because callers set or bind
        /// it after construction.
        /// </summary>
        void DuplicateItems_Loaded(object sender, RoutedEventArgs e)
        {
            _duplicateItems = this.DataContext as ObservableCollection<Item>;
            this.UpdateDuplicateBorderLine();
        }

        /// <summary>
        /// Both handlers detach on the first unload, so they do not run again if the window is
        /// loaded once more.
        /// </summary>
        void DuplicateItems_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= DuplicateItems_Loaded;
            this.Unloaded -= DuplicateItems_Unloaded;
        }

        /// <summary>
        /// Walks the rows in order and treats a run of adjacent rows with equal ItemName as one
        /// group; equal names that are not next to each other form separate groups. Example with
        /// names A, A, B: row 1 repeats A, so its border is cleared and the count becomes 2. Row 2
        /// starts B while the count is 2, so SetBorderBrush(1) underlines the last A row.
        /// </summary>
        private void UpdateDuplicateBorderLine()
        {
            string currentString = "";
            int currentCount = 0;
            for (int i = 0; i < _duplicateItems.Count; i++)
            {
                if (_duplicateItems[i].ItemName != currentString)
                {
                    if (currentCount > 1)
                    {
                        SetBorderBrush(i - 1);
                    }
                    currentString = _duplicateItems[i].ItemName;
                    currentCount = 1;
                }
                else
                {
                    ResetBorderBrush(i);
                    currentCount++;
                }
            }
        }

        /// <summary>
        /// The row is looked up through the first DataGrid in the visual tree. The border is only
        /// at the bottom, 2 units thick, since Thickness takes left, top, right and bottom in that
        /// order.
        /// </summary>
        private void SetBorderBrush(int row)
        {
            var control = WPFVisualTreeHelper.GetRow(WPFVisualTreeHelper.GetVisualChild<DataGrid>(this), row);
            control.BorderBrush = new BrushConverter().ConvertFromString("#5E7ECC") as SolidColorBrush;
            control.BorderThickness = new Thickness(0, 0, 0, 2);
        }

        /// <summary>
        /// Clears all four border sides of the row, so only the last row of a group keeps its
        /// underline.
        /// </summary>
        private void ResetBorderBrush(int row)
        {
            var control = WPFVisualTreeHelper.GetRow(WPFVisualTreeHelper.GetVisualChild<DataGrid>(this), row);
            control.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// The order matters: marked items move into the main list first, then nameless items are
        /// dropped and duplicates are resolved again over the combined list, and only after that
        /// does the window close.
        /// </summary>
        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            _duplicateItems = this.DataContext as ObservableCollection<Item>;
            resolveItems();
            resolveDuplicates();
            this.Close();
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs only while the window is visible. It loops over a ToArray snapshot because removing
        /// items from the ObservableCollection while enumerating it directly would throw. Only
        /// non-null, named items with IsForImport exactly true are moved. Others stay in the
        /// duplicate list.
        /// </summary>
        private void resolveItems()
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                if (_duplicateItems.Count > 0)
                {
                    var itemList = new ViewModel.ItemList();
                    foreach (Item itm in _duplicateItems.ToArray())
                    {
                        if (itm != null)
                        {
                            if (itm.ItemName != null)
                            {
                                if (itm.IsForImport == true)
                                {
                                    _duplicateItems.Remove(itm);
                                    SetUpTasksWPFViewModel.Instance.Items.Add(itm);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes entries with a null or empty ItemName from the main Items list, again through a
        /// snapshot, before the visible-only duplicate resolution.
        /// </summary>
        private void resolveDuplicates()
        {
            foreach (var item in SetUpTasksWPFViewModel.Instance.Items.ToArray())
            {
                if (string.IsNullOrEmpty(item.ItemName))
                {
                    SetUpTasksWPFViewModel.Instance.Items.Remove(item);
                }
            }
            if (this.Visibility == System.Windows.Visibility.Visible)
                SetUpTasksWPFViewModel.Instance.resolveItemsDuplicates();
        }

        /// <summary>
        /// Marking the event handled stops it from bubbling further up to parent mouse handlers
        /// such as the window's drag handler.
        /// </summary>
        private void closeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.Close();
        }


        /// <summary>
        /// Lets the user drag the borderless window. DragMove needs the left button to be pressed,
        /// which this left-button handler ensures.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(String propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}

/*
 * Handles mouse and key events for cells of data grids that use this resource dictionary.
 * Right-clicking a cell records it in _currCell, and the context-menu paste, delete-line and
 * clear-column handlers then act on that cell, so a right-click must come before any of them. Left
 * clicks focus the cell and select it or its row. In three named grids, the key handler swallows
 * Shift plus the semicolon key in a name column. Ctrl+V and the paste menu both tell an
 * EnhancedDataGrid which cell to target when the clipboard holds Excel or CSV data.
 */
using SetUp.Controls;
using SetUp.Utils;
using SetUp.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridSelectionUnit = System.Windows.Controls.DataGridSelectionUnit;

namespace SetUp.Resources
{
    /// <summary>
    ///  Data grid event handlers 
    /// </summary>
    public partial class SetUpDataGridEvents : ResourceDictionary
    {
        /// <summary>
        /// Set by a right-click and read by the paste, delete and clear-column handlers. Delete
        /// resets it to null.
        /// </summary>
        private DataGridCell _currCell;
        /// <summary>
        /// Holds the cell most recently pressed with the left button.
        /// </summary>
        private DataGridCell _currClickCell;

        /// <summary>
        /// As a preview handler, this runs before the grid's own mouse handling, so focus and
        /// selection are already in place when the grid reacts.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DataGridCell datagridCell = sender as DataGridCell;

            if (null != datagridCell)
            {
                _currClickCell = datagridCell;

                if (!datagridCell.IsFocused)            
                {
                    datagridCell.Focus();
                }

                DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(datagridCell);

                if (null != dataGrid)
                {
                    // For cell-based selection units, both the row and the cell are marked
                    // selected. For FullRow, only the row is.
                    if (DataGridSelectionUnit.FullRow != dataGrid.SelectionUnit)
                    {
                        DataGridRow dataGridRow = WPFVisualTreeHelper.FindVisualParent<DataGridRow>(datagridCell);
                        if ((null != dataGridRow) && !dataGridRow.IsSelected)
                        {
                            dataGridRow.IsSelected = true;
                        }

                        if (!datagridCell.IsSelected)
                        {
                            datagridCell.IsSelected = true;
                        }
                    }
                    else
                    {
                        DataGridRow dataGridRow = WPFVisualTreeHelper.FindVisualParent<DataGridRow>(datagridCell);
                        if ((null != dataGridRow) && !dataGridRow.IsSelected)
                        {
                            dataGridRow.IsSelected = true;
                        }
                    }
                }
            }
        }

        private void DataGridCell_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell datagridCell = sender as DataGridCell;

            if (null != datagridCell)
            {
                DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(datagridCell);
                TextBox textbox = WPFVisualTreeHelper.GetVisualChild<TextBox>(datagridCell);

                if (null != dataGrid)
                {
                    // don't enable delete if we are not allowing user to add rows.
                    if (!dataGrid.CanUserAddRows)
                    {
                        // The menu item is found by its header text. Only the first MenuItem whose
                        // header equals "Delete Line" is disabled, and the loop stops there.
                        foreach (object item in dataGrid.ContextMenu.Items)
                        {
                            if(item is MenuItem)
                            {
                                MenuItem menuItem = (MenuItem)item;
                                if (null!=menuItem && menuItem.Header.ToString()== "Delete Line")
                                {
                                    menuItem.IsEnabled = false;
                                    break;
                                }
                            }                        
                        }
                    }

                    if (textbox != null)
                    {
                        // Giving an editing TextBox the grid's menu makes a right-click inside the
                        // text show the same commands as the rest of the grid.
                        textbox.ContextMenu = dataGrid.ContextMenu;
                    }

                    _currCell = datagridCell;
                }
            }
        }

        private void OnContextMenuPaste(object sender, RoutedEventArgs e)
        {
            DataGridCell datagridCell = _currCell;

            // Pasting needs the view model's flag and an editable cell recorded by a right-click.
            if (SetUpTasksWPFViewModel.Instance.AllowMPaste &&
                datagridCell != null && !datagridCell.IsReadOnly)
            {
                EnhancedDataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<EnhancedDataGrid>(datagridCell);
                if (dataGrid != null)
                {
                    // CurrCell is set only for Excel or CSV clipboard data, so the
                    // EnhancedDataGrid can spread the data from that cell. For other data, it is
                    // cleared before the paste command runs against the grid.
                    if (ClipboardHelper.IsExcelOrCSVData())
                    {
                        dataGrid.CurrCell = datagridCell;
                        dataGrid.Focus();
                    }
                    else
                    {
                        dataGrid.CurrCell = null;
                    }

                    ApplicationCommands.Paste.Execute(null, dataGrid);
                }
            }
        }

        private void OnDelRowClick(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(_currCell);

            if (null != dataGrid)
            {
                // A delete needs a selected row. Without one, nothing is removed.
                if (dataGrid.SelectedIndex < 0)
                {
                    return;
                }

                if (null == dataGrid.SelectedItem)
                {
                    return;
                }

                // Committing first ends any pending cell edit. If the view still reports editing
                // or adding afterwards, the user is told and the removal is skipped.
                dataGrid.CommitEdit();


                ICollectionView dataView = CollectionViewSource.GetDefaultView(dataGrid.Items);
                // Both casts rely on the grid's default view implementing these interfaces.
                IEditableCollectionView itemsEditableCollectionView = (IEditableCollectionView)dataView;
                CollectionView collView = (CollectionView)dataView;

                if (itemsEditableCollectionView.IsEditingItem || itemsEditableCollectionView.IsAddingNew)
                {
                    MessageBox.Show("Please finish editing or adding item before editing or adding new item.");
                    return;
                }

                try
                {
                    // Removal goes through the editable view, so the item is removed from the
                    // collection behind the grid and not just from the display.
                    itemsEditableCollectionView.Remove(dataGrid.SelectedItem);
                }
                catch (Exception ex)
                {
                    // The placeholder new-item row can't be removed; any other failure shows its own
                    // message.
                    MessageBox.Show(dataGrid.SelectedItem == CollectionView.NewItemPlaceholder ? "Deleting the last row is not allowed as its a placeholder for data." : ex.Message, "Delete Line");
                }

                // The layout is refreshed so the grid shows the row change right away.
                dataGrid.UpdateLayout();

                _currCell = null;  // done deleting, reset current cell
            }
        }

        /// <summary>
        /// Clears a whole column, even though only a selected row is required. Every item of the
        /// grid receives an empty string through the column's clipboard-paste path, which writes
        /// through the column's own binding. For example, a grid of 4 items gets 4 calls.
        /// </summary>
        private void OnClearColumnClick(object sender, RoutedEventArgs e)
        {
            if (null == _currCell)
            {
                return;
            }

            DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(_currCell);
            TextBox textbox = WPFVisualTreeHelper.GetVisualChild<TextBox>(_currCell);

            if (null != dataGrid)
            {
                if (dataGrid.SelectedIndex < 0)
                {
                    return;
                }

                // The column is looked up by the cell's display index, which gives back the column
                // of the cell that was right-clicked.
                int nColIndex = _currCell.Column.DisplayIndex;
                DataGridColumn dataGridColumn = dataGrid.ColumnFromDisplayIndex(nColIndex);

                int nCount = dataGrid.Items.Count;

                for (int i = 0; i < nCount; i++)
                {
                    dataGridColumn.OnPastingCellClipboardContent(dataGrid.Items[i], string.Empty);
                }

                dataGrid.UpdateLayout();
            }
        }

        private void DataGridCell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridCell datagridCell = sender as DataGridCell;
            DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(datagridCell);

            if (null != datagridCell && null != dataGrid)
            {
                // Left and Right only move focus onto the cell itself and skip every check that
                // follows.
                if (e.Key == Key.Left ||e.Key == Key.Right)
                {
                    datagridCell.Focus();
                    return ;
                }

                // for the account grid, ":" sign in the name will cause exception/crash while attempting to active edit for the data grid
                if (dataGrid.Name == "AccountDataGrid")
                {
                    // The header is compared with the localized resource text, so the check
                    // follows the displayed column name rather than a binding path.
                    string colName = datagridCell.Column.Header.ToString();

                    if (null != colName && colName == Resource.DGAccntNameHeader)
                    {
                        // capture shift + ";" sign ":" before we attempt to edit the cell
                        if (e.Key == Key.OemSemicolon)
                        {
                            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                                return; 
                            }
                        }
                    }
                }

                // workaround some weird Wpf.Datagrid bug that cause an exception/crash within the framework when user type ":" inside the cell
                if (dataGrid.Name == "ItemDataGrid")
                {
                    string colName = datagridCell.Column.Header.ToString();

                    if (null != colName && colName == Resource.DGItemNameHeader)
                    {
                        // capture shift + ";" sign ":" before we attempt to edit the cell
                        if (e.Key == Key.OemSemicolon)
                        {
                            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }

                // for the contacts grid, ":" sign in the name will cause exception/crash while attempting to active edit for the data grid
                if (dataGrid.Name == "dataGridContacts")
                {
                    string colName = datagridCell.Column.Header.ToString();

                    if (null != colName && colName == Resource.DGContactNameHeader)
                    {
                        // capture shift + ";" sign ":" before we attempt to edit the cell
                        if (e.Key == Key.OemSemicolon)
                        {
                            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }

                // The modifier comparison is exact, so Ctrl+V with Shift or Alt also held does not
                // enter this branch.
                if (e.Key == System.Windows.Input.Key.V && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (SetUpTasksWPFViewModel.Instance.AllowMPaste &&
                        datagridCell != null && !datagridCell.IsReadOnly)                    {
                        EnhancedDataGrid enhancedDataGrid = WPFVisualTreeHelper.FindVisualParent<EnhancedDataGrid>(datagridCell);
                        if (enhancedDataGrid != null)
                        {
                            // For Excel or CSV data, the grid is given the target cell and focus.
                            // The key is left unhandled so the paste continues. Both this path and
                            // the non-CSV path return without setting Handled.
                            if (ClipboardHelper.IsExcelOrCSVData())
                            {
                                enhancedDataGrid.CurrCell = datagridCell;
                                enhancedDataGrid.Focus();
                                return;
                            }
                            else
                            {
                                enhancedDataGrid.CurrCell = null;
                            }
                        }
                    }
                    return; 
                }
            }
        }

        /// <summary>
        /// On key-up of Left or Right, a TextBlock inside the cell, if any, gets focus and a hand
        /// cursor.
        /// </summary>
        private void DataGridCell_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            DataGridCell datagridCell = sender as DataGridCell;
            DataGrid dataGrid = WPFVisualTreeHelper.FindVisualParent<DataGrid>(datagridCell);

            if (datagridCell != null)
            {   
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    TextBlock textBlock = WPFVisualTreeHelper.GetVisualChild<TextBlock>(datagridCell);

                    if (textBlock != null)
                    {
                        textBlock.Cursor = Cursors.Hand;
                        textBlock.Focus();
                    }
                }
            }
        }
    }
}

/*
 * Extends the WPF DataGrid so that Paste writes a block of clipboard rows and cells into the grid,
 * starting at the current row and column. When the paste reaches the new-item row, it adds new
 * rows. A static constructor binds ApplicationCommands.Paste for the whole class to static
 * handlers, which forward to overridable instance methods. Whether paste is offered depends on
 * AllowMPaste on the shared SetUpTasksWPFViewModel instance, and IsMPaste on that same instance is
 * raised for the length of a paste. Afterwards, selection and focus go back to the first pasted
 * row or to the cell held in CurrCell.
 */
using ManagedCommon.Utils.Tracing;
using System.Windows.Controls;
using SetUp.ViewModel;
using SetUp.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using static ManagedCommon.Utils.Tracing.TraceMessage;

namespace SetUp.Controls
{
    public class EnhancedDataGrid : DataGrid
    {
        static EnhancedDataGrid()
        {
            // The binding is registered once per type, so every grid of this class routes Paste
            // through the handlers below without any setup per instance.
            CommandManager.RegisterClassCommandBinding(typeof(EnhancedDataGrid), new CommandBinding(ApplicationCommands.Paste, OnExecutedPaste, OnCanExecutePaste));
        }

        /// <summary>
        /// Cell that gets the focus after a paste
        /// </summary>
        public DataGridCell CurrCell
        {
            get
            {
                return _currentCell;
            }
            set
            {
                _currentCell = value;
            }
        }

        /// <summary>
        /// OnCanExecutePaste
        /// </summary>
        /// <param name="target"></param>
        /// <param name="args"></param>
        private static void OnCanExecutePaste(object target, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            ((EnhancedDataGrid)target).OnCanExecutePaste(args);       }

        /// <summary>
        /// OnCanExecutePaste
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnCanExecutePaste(System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            // CanExecute starts true and is cleared only when the shared view model disallows
            // paste; marking the args handled stops the query from routing further up the element
            // tree.
            args.CanExecute = true;
            if (!SetUpTasksWPFViewModel.Instance.AllowMPaste)
            {
                args.CanExecute = false;
            }
            args.Handled = true;
        }

        /// <summary>
        /// OnExecutedPaste
        /// </summary>
        /// <param name="target"></param>
        /// <param name="args"></param>
        private static void OnExecutedPaste(object target, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            ((EnhancedDataGrid)target).OnExecutedPaste(args);
        }

        /// <summary>
        /// OnExecutedPaste
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnExecutedPaste(System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            try
            {
                // IsMPaste stays true while cells are written and is cleared after focus is
                // restored, or when the paste fails.
                SetUpTasksWPFViewModel.Instance.IsMPaste = true;
                List<string[]> clipboardData = ClipboardHelper.ParseClipboardData();
                bool itemAdded = false;

                // The paste begins at the current item's position in Items and moves down one grid
                // row for each clipboard row.
                int minRowIndex = Items.IndexOf(base.CurrentItem);
                int maxRowIndex = Items.Count - 1;

                int minColumnDisplayIndex = base.CurrentColumn?.DisplayIndex ?? -1;
                int maxColumnDisplayIndex = base.Columns.Count - 1;

                // Both indices advance together, and the loop stops at whichever runs out first,
                // the grid's last row index or the clipboard's last row.
                for (int clipboardRowIndex = 0, rowIndex = minRowIndex; rowIndex <= maxRowIndex && clipboardRowIndex < clipboardData.Count; rowIndex++, clipboardRowIndex++)
                {
                    // When users may add rows, the last index is the new-item row; reaching it
                    // adds a real item through the default collection view so this clipboard row
                    // has an item to write into.
                    if (base.CanUserAddRows && rowIndex == maxRowIndex)
                    {
                        IEditableCollectionView itemsSource = CollectionViewSource.GetDefaultView(base.Items) as IEditableCollectionView;
                        if (itemsSource != null)
                        {
                            itemAdded = true;
                            itemsSource.AddNew();

                            //refreh the maxrowindex to get realtime item count post newly added row...
                            if (clipboardRowIndex + 1 < clipboardData.Count)
                            {
                                // This is recomputed only while clipboard rows remain, so the loop
                                // can reach the next new-item row; e.g. Count 6 (max 5) grows to 7
                                // after AddNew, max becomes 6, and the next clipboard row adds
                                // another item.
                                maxRowIndex = base.Items.Count - 1;
                            }
                        }
                    }
                    else if (rowIndex > maxRowIndex)
                    {
                        continue;
                    }

                    int clipboardColumnIndex = 0;
                    // Columns are walked by display index, so the paste follows the on-screen
                    // order; clipboard cells past the last column are dropped, and columns past
                    // the clipboard row's length are left unchanged.
                    for (int columnIndex = minColumnDisplayIndex; columnIndex <= maxColumnDisplayIndex &&  clipboardColumnIndex < clipboardData[clipboardRowIndex].Length; columnIndex++, clipboardColumnIndex++)
                    {
                        // Each column converts and stores the text on the row's item through its
                        // own OnPastingCellClipboardContent.
                        base.ColumnFromDisplayIndex(columnIndex).OnPastingCellClipboardContent(base.Items[rowIndex], clipboardData[clipboardRowIndex][clipboardColumnIndex]);
                    }
                }

                // After rows were added, selection is cleared and the current item moved back to
                // the first pasted row before focus is restored.
                if (itemAdded == true)
                {
                    base.UnselectAll();
                    base.UnselectAllCells();
                    base.CurrentItem = base.Items[minRowIndex];

                    // In full-row mode the first pasted row is selected; in the cell modes the
                    // starting cell is selected only when there is no CurrCell to focus.
                    if (SelectionUnit == DataGridSelectionUnit.FullRow)
                    {
                        base.SelectedItem = base.Items[minRowIndex];
                        if (_currentCell != null)
                            _currentCell.Focus();
                    }

                    else if (SelectionUnit == DataGridSelectionUnit.Cell || SelectionUnit == DataGridSelectionUnit.CellOrRowHeader)
                    {
                        if (_currentCell != null)
                            _currentCell.Focus();
                        else
                            base.SelectedCells.Add(new DataGridCellInfo(base.Items[minRowIndex], base.ColumnFromDisplayIndex(minColumnDisplayIndex)));
                    }
                }
                else if (_currentCell != null)
                {
                    _currentCell.Focus();
                }

                // The flag is lowered before OnCurrentCellChanged raises CurrentCellChanged once
                // for the whole paste, with null event args.
                SetUpTasksWPFViewModel.Instance.IsMPaste = false;
                OnCurrentCellChanged(null);
            }
            catch (Exception ex) { SetUpTasksWPFViewModel.Instance.IsMPaste = false; Error("Exception in OnExecutedPaste: " + ex.Message); }
        }

        /// <summary>
        /// OnCreateAutomationPeer
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Returning null means no automation peer is created for this grid.
            return null;
        }

        private DataGridCell _currentCell;
    }
}

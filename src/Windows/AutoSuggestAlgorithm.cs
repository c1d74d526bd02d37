using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SetUp.Windows
{
    /// <summary>
    /// This contains set of methods that works in search in a typeahead for specific search
    /// It is a generic type head search algorithm that filters a collection view
    /// with the text typed into a text box
    /// </summary>
    class AutoSuggestAlgorithm
    {
        /// <summary>
        /// This controls is used for "AutoSuggest Algorithm"
        /// </summary>
        /// <param name="filteredView"></param>
        /// <param name="textBox"></param>
        public AutoSuggestAlgorithm(ICollectionView filteredView, TextBox textBox)
        {
            // Shared by both lambdas below. The text box handler writes it, and the filter reads
            // it on every refresh.
            string filterText = string.Empty;

            // Runs once per item on each Refresh. Returning true keeps the item in view.
            filteredView.Filter = obj =>
            {
                //if filter text is empty then just show every thing to the screen
                if (string.IsNullOrEmpty(filterText))
                {
                    return true;
                }

                // we deal only with strings in this list
                var str = obj as string;

                // Once text has been typed, items that are not strings or are empty are always
                // hidden.
                if (string.IsNullOrEmpty(str))
                {
                    return false;
                }

                // propose all the items where a word starts with or contains the filter text
                return FindIndex(str, filterText) > -1;
            };

            // Every keystroke filters the whole view again.
            textBox.TextChanged += (s, e) =>
            {
                // polling the current text from the text box, and use it
                filterText = textBox.Text;

                // Refresh causes the collection view to get filtered again
                filteredView.Refresh();
            };
        }

        /// <summary>
        /// Returns -1 if no word matches. Otherwise it returns the first position of the text
        /// anywhere in the whole string. For "Bank Fees" and "fe", this is 5.
        /// </summary>
        private int FindIndex(string str, string filterText)
        {
            //Based on an item we are checking if we find the value on the index

            int MinValue = -1;
            int indexValue = -1;  // -1 means not found

            //We are now splitting on " (Space)", so that we find the value at start
            foreach (string splitValues in str.Split(' '))
            {
                // if we use just index of - there is no way that we can know if this a "start or not"

                if (splitValues.Length == 0)
                {
                    // Repeated spaces produce empty words, and these are skipped.
                    continue;
                }

                // A single character must be a word's first letter. "b" matches "Bank" but not
                // "Debit".
                if (filterText.Length == 1)
                {
                    //We need to have it indexed at 0th. Because the first letter is what matters
                    indexValue = splitValues.IndexOf(filterText, 0, 1, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    // Two or more characters may match anywhere, so "ank" matches "Bank" and a
                    // query of several words such as "Bank Fe" matches "Bank Fees".
                    indexValue = str.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                }

                if (indexValue >-1)
                {
                    MinValue = str.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            return MinValue;
        }
    }
}

using System.Windows;

namespace SetUp.Windows
{
    /// <summary>
    /// A modal error box, owned by the window that raises it when there is one.
    /// </summary>
    public static class ErrorMessage
    {
        private const string TITLE = "Error";

        public static void Show(Window owner, string message)
        {
            if (owner != null)
            {
                MessageBox.Show(owner, message, TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(message, TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}

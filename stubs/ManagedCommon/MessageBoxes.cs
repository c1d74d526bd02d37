// Stand-in for the host's ManagedCommon message boxes: plain WPF message boxes (the host's UI).
using System.Windows;
using System.Windows.Media;

namespace ManagedCommon.Model
{
    public class CustomMessageBox
    {
        public static void Show(string body, string title)
        {
            MessageBox.Show(body, title);
        }

        public static void ShowOK(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage image, int fontSize, bool flag)
        {
            Show(owner, message, title, button, image);
        }

        public static void ShowOKMsg(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage image, int fontSize, string detail1, string detail2)
        {
            Show(owner, message, title, button, image);
        }

        /// <summary>Yes stands for yesText, No for noText.</summary>
        public static MessageBoxResult ShowYesNo(string message, string title, string yesText, string noText, MessageBoxImage image, int fontSize)
        {
            return MessageBox.Show(message + "\n\nYes: " + yesText + "\nNo: " + noText, title, MessageBoxButton.YesNo, image);
        }

        private static MessageBoxResult Show(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage image)
        {
            return owner == null ? MessageBox.Show(message, title, button, image) : MessageBox.Show(owner, message, title, button, image);
        }
    }
}

namespace ManagedCommon.Windows
{
    public class CustomizedIconMessageBoxOK
    {
        public static void ShowMessageBox(string text, string caption, string buttonText, DrawingImage icon)
        {
            MessageBox.Show(text, caption, MessageBoxButton.OK);
        }
    }
}

/*
 * A modal window that loads a URL into an embedded browser control, centred over a dimmed parent
 * window. Both static Show overloads build the window, may swap its icon by SKU, set Url (which
 * navigates at once), store the parent and call showWindow. They return the instance only after
 * the dialog has closed. closeWindow disposes the browser before closing, and the hyperlink
 * handler goes through it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for Video.xaml
    /// </summary>
    public partial class Video : Window
    {
        Window parentWindow;

        public Window ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }
        public Video()
        {
            InitializeComponent();
        }

        public static Video Show(Window window, string url, string title)
        {
            Video msgBox = new Video();
            string sku = ViewModel.QuickSetupViewModel.Instance.SKU;
            // When the SKU from QuickSetupViewModel contains the substring "bel", the icon is
            // loaded from an embedded pack resource; a missing or unreadable resource is only
            // traced, and the window keeps its default icon.
            if (!string.IsNullOrEmpty(sku) && sku.Contains("bel"))
            {
                try
                {
                    Uri logoIconUri = new Uri("pack://application:,,,/SetUp;Component/Resources/Images/qbbel.ico", UriKind.RelativeOrAbsolute);
                    msgBox.Icon = BitmapFrame.Create(logoIconUri);
                }
                catch (Exception e)
                {
                    ManagedCommon.Utils.Tracing.TraceMessage.Info("Bel Logo not found:" + e.ToString());
                }
            }

            msgBox.Url = url;
            msgBox.parentWindow = window;
            msgBox.Title = title;
            msgBox.showWindow();
            return msgBox;
        }

        /// <summary>
        /// Same as the titled overload, but the Title from the XAML is left in place.
        /// </summary>
        public static Video Show(Window window, string url)
        {
            Video msgBox = new Video();
            string sku = ViewModel.QuickSetupViewModel.Instance.SKU;
            if (!string.IsNullOrEmpty(sku) && sku.Contains("bel"))
            {
                try
                {
                    Uri logoIconUri = new Uri("pack://application:,,,/SetUp;Component/Resources/Images/qbbel.ico", UriKind.RelativeOrAbsolute);
                    msgBox.Icon = BitmapFrame.Create(logoIconUri);
                }
                catch (Exception e)
                {
                    ManagedCommon.Utils.Tracing.TraceMessage.Info("Bel Logo not found:" + e.ToString());
                }
            }
            msgBox.Url = url;
            msgBox.parentWindow = window;
            msgBox.showWindow();
            return msgBox;
        }

        public void closeWindow()
        {
            // The browser is disposed before Close, and the parent's Effect is cleared only when a
            // parent was stored.
            VideoBrowser.Dispose();
            this.Close();
            if (parentWindow != null)
            this.parentWindow.Effect = null;          
        }

        public void showWindow()
        {
            // Without a parent, the method returns before ShowDialog, so the window is never
            // displayed.
            if (parentWindow == null)
            {
                return;
            }
            parentWindow.Opacity = .15;
            // Centring example: parent Left 50 and Width 1000 with a window Width of 640 give Left
            // = 50 + (1000 - 640) / 2 = 230.
            this.Top = parentWindow.Top + (parentWindow.Height - this.Height) / 2;
            this.Left = parentWindow.Left + (parentWindow.Width - this.Width) / 2;
            this.ShowDialog();
            parentWindow.Opacity = 1;
        }

        public string Url
        {
            set
            {
                // new Uri throws for a null, relative or malformed string, and navigation starts
                // as soon as the value is set, before the window is shown.
                Uri mediaUri = new Uri(value);
                VideoBrowser.Navigate(mediaUri);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            closeWindow();
        }

        private void VideoBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            mshtml.HTMLDocumentClass doc = VideoBrowser.Document as mshtml.HTMLDocumentClass;
            // Hides scrollbars in the loaded page when it is an MSHTML document.
            if (doc != null)
                doc.documentElement.style.overflow = "hidden";
        }

       
    }
}

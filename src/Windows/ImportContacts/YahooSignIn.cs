/*
 * Same sign-in window pattern as GoogleSignIn, but the code is read from the element with id
 * shortCode on any loaded page, not from bold text on an approval page. Setting Url starts
 * navigation. Once such a page loads, VerificationCode holds the element's inner HTML and the
 * window closes. It stays null if the user closes the window themselves.
 */
namespace SetUp.Windows.ImportContacts
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using mshtml;

    /// <summary>
    /// Interaction logic for YahooSignIn.xaml
    /// </summary>
    public partial class YahooSignIn : Window
    {
        #region member variables

        private string verificationcode;

        #endregion

        #region constructors

        public YahooSignIn()
        {
            this.InitializeComponent();
        }
        #endregion

        #region properties

        public string VerificationCode
        {
            get
            {
                return this.verificationcode;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Setting it parses the value as a Uri and starts navigation; a malformed address throws.
        /// </summary>
        public string Url
        {
            set
            {
                Uri uri = new Uri(value);
                this.oAuthWebBrowser.Navigate(uri);
            }
        }
        #endregion

        #region private methods

        private void oAuthWebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            HTMLDocument htmlDocument = this.oAuthWebBrowser.Document as HTMLDocument;
            if (htmlDocument != null)
            {
                htmlDocument.body.style.overflow = "hidden";
            }

            // The null-conditional call yields null when the document is not HTML, so such pages
            // are passed over.
            IHTMLElement htmlElement = htmlDocument?.getElementById("shortCode");
            if (htmlElement != null && !string.IsNullOrEmpty(htmlElement.innerHTML))
            {
                // The inner HTML is stored as is, so any markup inside the element becomes part of
                // the code.
                this.verificationcode = htmlElement.innerHTML;
                this.Close();
            }
        }

        private void closeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}

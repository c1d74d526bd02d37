/*
 * Window hosting a web browser for an OAuth sign-in. The caller sets Url to start navigation, and
 * the user signs in. When a loaded page's address starts with the approval prefix, the code is
 * taken from bold text on the page and the window closes. The caller reads VerificationCode
 * afterwards; it stays null if the user closes the window first.
 */
namespace SetUp.Windows.ImportContacts
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using mshtml;

    /// <summary>
    /// Interaction logic for GoogleSignIn.xaml
    /// </summary>
    public partial class GoogleSignIn : Window
    {
        #region member variables

        private string verificationcode;

        #endregion

        #region constructors

        public GoogleSignIn()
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
        /// Write-only; setting it parses the string as a Uri and navigates the browser, so a
        /// malformed address throws here.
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

        private void oAuthWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            HTMLDocument htmlDocument = this.oAuthWebBrowser.Document as HTMLDocument;
            if (htmlDocument != null)
            {
                // Hides scrollbars on every page that loads, not only the approval page.
                htmlDocument.body.style.overflow = "hidden";
            }

            // Only the approval page is scanned; other pages of the sign-in flow just load.
            if (htmlDocument != null && htmlDocument.url.StartsWith
                   ("https://accounts.google.com/o/oauth1/approval"))
            {
                //Iterate through all the elements in HTML if url contains approval code

                foreach (IHTMLElement htmlElement in
                            ((HTMLDocument)this.oAuthWebBrowser.Document).getElementsByTagName("b"))
                {
                    if (!string.IsNullOrEmpty(htmlElement.innerText))
                    {
                        string boldText = htmlElement.innerText;
                        // Bold text holding an e-mail address, or the product name in any letter
                        // case, is skipped; the bold text that remains is taken as the code.
                        if (!boldText.Contains("@") && !boldText.ToLower().Contains("quickbooks"))
                        {
                            this.verificationcode = boldText;
                            // Close does not end the loop, so a later bold element that also
                            // passes the filter would replace the stored code.
                            this.Close();
                        }
                    }
                }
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

// The start: plays the host program's part. It makes the WPF Application, sets the stand-in
// host's state and shows the library screen named on the command line.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Linq;
using ROAHelper.Utils;
using SetUp.ViewModel;

namespace Host
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var app = new Application();
            string screen = args.Length > 0 ? args[0] : "";
            // The host's sign-in: the stand-in starts signed out; "--signed-in" signs a sample user in.
            if (Array.IndexOf(args, "--signed-in") >= 0)
                IUSSession.SignIn("sample.user", "sample.user@example.com", "Sample", "User", "sample-auth-id");
            Window window;
            switch (screen)
            {
                case "crm":
                    // The dashboard card's command: the manager shows its own dialog (signed out: the host's sign-in).
                    new SetUp.ViewModel.CRMAddOnIntegrationManager().execCRM("ESDashboard");
                    return 0;
                case "ecommerce":
                    SetUp.ViewModel.ECommerceAddOnIntegrationHelper.Instance.startECommerce("ESDashboard");
                    return 0;
                case "features":
                    // The host shows the dashboard in its own window and hands it that window's handle.
                    var dashboard = new SetUp.Windows.SubscriptionFeaturesSetup();
                    window = new Window { Title = "Apps and Services", Content = dashboard, SizeToContent = SizeToContent.WidthAndHeight };
                    window.SourceInitialized += (s, e) => dashboard.HostWindowPtr = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                    break;
                case "import-leads":
                    window = new SetUp.Windows.ImportLeads.ImportLeadWindow();
                    break;
                case "create-company":
                    window = new SetUp.Windows.ESIMainUserControl(IntPtr.Zero);
                    break;
                case "setup-tasks":
                    SetUpTasksWPFViewModel.Instance.SetupTasksLoadDataExecuted += (s, e) => LoadItemsAndAccounts();
                    window = new SetUp.Windows.SetupWindow();
                    break;
                default:
                    Console.Error.WriteLine("usage: Host SCREEN [--signed-in]");
                    return 2;
            }
            app.Run(window);
            return 0;
        }

        [DllImport("FeaturesBridge.dll")]
        static extern string HostGet(string key);

        // The host answers the set-up tasks' load with the items and bank accounts already in the
        // company file: here those the stand-in host last imported.
        static void LoadItemsAndAccounts()
        {
            var tasks = SetUpTasksWPFViewModel.Instance;
            var items = XElement.Parse(HostGet("import:items") ?? "<Items/>").Elements("Item").Select(i => (string)i.Attribute("ItemName")).ToList();
            tasks.qbItemsXML = new XElement("QBItems", items.Select(n => new XElement("QBItemName", new XElement("Name", n)))).ToString();
            string type = HostGet("import:itemsType");
            tasks.setItems(type == "1" ? items.Count : 0, type == "2" ? items.Count : 0, type == "3" ? items.Count : 0);
            var accounts = XElement.Parse(HostGet("import:accounts") ?? "<QBAccountsAdd/>").Elements("QBAccount").Select(a => (string)a.Attribute("AccountName")).ToList();
            tasks.accntNameXML = new XElement("QBAccounts", accounts.Select(n => new XElement("QBAccountName", new XElement("Name", n)))).ToString();
            tasks.BankAccounts = accounts.Count;
        }
    }
}

// The start: plays the host program's part. It makes the WPF Application, sets the stand-in
// host's state and shows the library screen named on the command line.
using System;
using System.Collections.Generic;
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
        // The host's own company file call (the stand-in's), for a company that is already open.
        [DllImport("FeaturesBridge.dll")]
        static extern int CreateCompany(string companyName, string businessInfoXml, int[] deselectedCOA, int len, IntPtr hParent);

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
                case "ecommerce-revalidate":
                    // The host's own periodic call: the e-commerce subscription checked again with its service.
                    SetUp.ViewModel.ECommerceAddOnIntegrationHelper.RevalidateSubscriptionStatus();
                    return 0;
                case "features":
                    // The host puts the dashboard in a child of its own window and hands it that child: closing
                    // destroys the child's parent, and the size check reads the parent's client area.
                    window = new Window { Title = "Apps and Services", Width = 820, Height = 640 };
                    window.SourceInitialized += (s, e) =>
                    {
                        var dashboard = new SetUp.Windows.SubscriptionFeaturesSetup();
                        var child = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters("features")
                        {
                            ParentWindow = new System.Windows.Interop.WindowInteropHelper(window).Handle,
                            WindowStyle = 0x50000000, // WS_CHILD | WS_VISIBLE
                            Width = 800,
                            Height = 600
                        });
                        // Before RootVisual: showing the control lays it out and runs its size check on the handle.
                        dashboard.HostWindowPtr = child.Handle;
                        child.RootVisual = dashboard;
                    };
                    break;
                case "import-leads":
                    window = new SetUp.Windows.ImportLeads.ImportLeadWindow();
                    break;
                case "create-company":
                    window = new SetUp.Windows.ESIMainUserControl(IntPtr.Zero);
                    break;
                case "update-company":
                    CreateCompany("Bay Books", "<BusinessContact><BusinessName>Bay Books</BusinessName><IndustryListID>Accounting</IndustryListID>"
                        + "<IndustryName>Accounting or Bookkeeping</IndustryName><TaxTypeForPaaf>S Corporation</TaxTypeForPaaf><Address1>1 Pier St</Address1>"
                        + "<City>Oakland</City><StateName>CA</StateName><Zip>94607</Zip></BusinessContact>", new int[0], 0, IntPtr.Zero);
                    window = new SetUp.Windows.ESIMainUserControl(IntPtr.Zero, "true");
                    break;
                case "pre-signin":
                    // Opening a file: the prompt shown, remind-me offered, someone else allowed, 3 days skipped so far.
                    window = new SetUp.Windows.PreROAWindow(true, true, true, true, "OIIFILEOPEN", "3");
                    break;
                case "setup-tasks":
                    SetUpTasksWPFViewModel.Instance.SetupTasksLoadDataExecuted += (s, e) => LoadTasksData();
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

        // Every list of one kind the stand-in host accepted, oldest first, with an item list's type.
        static IEnumerable<(XElement list, string type)> Saved(string kind)
        {
            for (int i = 1; HostGet("saved:" + kind + ":" + i) is string xml; i++)
                yield return (XElement.Parse(xml), HostGet("saved:" + kind + ":" + i + ":type"));
        }

        // The host answers the set-up tasks' load with the contacts, items and bank accounts already
        // in the company file: here all those the stand-in host accepted.
        static void LoadTasksData()
        {
            var tasks = SetUpTasksWPFViewModel.Instance;
            var contacts = Saved("contacts").SelectMany(s => s.list.Elements("Contact")).ToList();
            Func<string, int> count = type => contacts.Count(c => (string)c.Attribute("contacttype") == type);
            tasks.setContacts(count("Customer"), count("Vendor"), count("Employee"));
            tasks.contactNameXML = new XElement("QBContactNames", contacts.Select(c => new XElement("QBContactName", new XElement("Name", (string)c.Attribute("name"))))).ToString();
            var items = Saved("items").SelectMany(s => s.list.Elements("Item").Select(i => (name: (string)i.Attribute("ItemName"), s.type))).ToList();
            tasks.qbItemsXML = new XElement("QBItems", items.Select(i => new XElement("QBItemName", new XElement("Name", i.name)))).ToString();
            Func<string, int> ofType = type => items.Count(i => i.type == type);
            tasks.setItems(ofType("1"), ofType("2"), ofType("3"));
            var accounts = Saved("accounts").SelectMany(s => s.list.Elements("QBAccount")).Select(a => (string)a.Attribute("AccountName")).Where(n => !string.IsNullOrEmpty(n)).ToList();
            tasks.accntNameXML = new XElement("QBAccounts", accounts.Select(n => new XElement("QBAccountName", new XElement("Name", n)))).ToString();
            tasks.BankAccounts = accounts.Count;
        }
    }
}

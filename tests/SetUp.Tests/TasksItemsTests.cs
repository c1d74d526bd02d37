/*
 * Tests the add items and add bank accounts tasks. TasksItemsTests works on the shared view model,
 * reset by FreshViewModel, to check item duplicate sorting and the account name and row rules.
 * TasksItemsHostTests serializes item and account lists as the screens do, saves them through
 * ProxyToQB and reads back with HostGet what the host recorded. Named, used by both classes, names
 * an Account row by setting its backing field through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SetUp.Utils;
using SetUp.ViewModel;
using SetUp.Windows;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The add items and add bank accounts tasks in the shared view model: item duplicates and the
    /// account rules.
    /// </summary>
    [Collection("SetUpTasksWPFViewModel")]
    public class TasksItemsTests
    {
        private static SetUpTasksWPFViewModel FreshViewModel()
        {
            // Cleanup drops the singleton, so the next Instance is empty.
            SetUpTasksWPFViewModel.Cleanup();
            return SetUpTasksWPFViewModel.Instance;
        }

        private static Item NewItem(string name)
        {
            return new Item { ItemName = name };
        }

        [Fact]
        public void ItemsRepeatedInTheImportOrInTheCompanyFileAreSetAside()
        {
            var vm = FreshViewModel();
            // The company file already holds an item named "Consulting".
            vm.qbItemsXML = "<QBItems><QBItemName><Name>Consulting</Name></QBItemName></QBItems>";
            Item nut = NewItem("Nut");
            foreach (Item item in new[] { NewItem("Bolt"), NewItem(""), nut, NewItem("Consulting"), NewItem("Bolt"), new Item() })
                vm.Items.Add(item);

            // Trace: both "Bolt" rows go to the source duplicates and "Consulting" to the
            // company-file duplicates. The empty-named and unnamed items are dropped, and only
            // "Nut" stays, so the unresolved count is 2 + 1 = 3.
            vm.resolveItemsDuplicates();

            Assert.Equal(new[] { nut }, vm.Items);
            Assert.Equal(new[] { "Bolt", "Bolt" }, vm.DuplicateItemsFromSource.Select(i => i.ItemName));
            Assert.Equal("Consulting", Assert.Single(vm.DuplicateItemsFromQB).ItemName);
            Assert.Equal(3, vm.TotalUnresolvedItems);
        }

        [Fact]
        public void AccountNamesMustBeNewToTheCompanyFileAndTheGrid()
        {
            var vm = FreshViewModel();
            vm.accntNameXML = "<QBAccounts><QBAccountName>Checking</QBAccountName><QBAccountName>Savings</QBAccountName></QBAccounts>";
            // The grid row is named through Named, because the AccntName setter cannot run without
            // WPF.
            vm.Accounts.Add(TasksItemsHostTests.Named("Payroll"));

            // A name must be new to both the company file's accounts and the grid rows, and case
            // does not matter: "savings" clashes with "Savings", and "PAYROLL" with the grid's
            // "Payroll".
            Assert.False(Utility.IsValidAccntName("savings"));
            Assert.False(Utility.IsValidAccntName("PAYROLL"));
            Assert.True(Utility.IsValidAccntName("Petty Cash"));
        }

        [Fact]
        public void AccountRowLimits()
        {
            FreshViewModel();
            var account = new Account { AccntNumber = new string('9', 30), OpenBal = 9999999999999.99 };
            // The account number keeps at most 25 characters, so 30 nines come back as 25.
            Assert.Equal(new string('9', 25), account.AccntNumber);
            Assert.True(account.HasErrors);
            // 9999999999999.99 is still a valid opening balance.
            Assert.True(account.IsValidOpenBalance);

            // At 10000000000000 the balance is invalid, and its text reads "0"; with no balance at
            // all the text is empty.
            account.OpenBal = 10000000000000;
            Assert.False(account.IsValidOpenBalance);
            Assert.Equal("0", account.OpeningBalanceStr);

            account.OpenBal = null;
            Assert.Equal("", account.OpeningBalanceStr);
        }
    }

    /// <summary>
    /// What the items and bank accounts tasks send to the host, read back from the native stand-in.
    /// </summary>
    [Collection("Native host")]
    public class TasksItemsHostTests
    {
        [DllImport("FeaturesBridge.dll")]
        private static extern string HostGet(string key);

        // Serialized and cut at the root element as FixItemsScreen.saveQBItems and AddAccounts.SaveToQB do.
        private static string ScreenXml<T>(T list, string root)
        {
            MemoryStream memStream = new MemoryStream();
            XmlTextWriter xtw = new XmlTextWriter(memStream, Encoding.UTF8);
            new XmlSerializer(typeof(T)).Serialize(xtw, list);
            // The bytes are taken through the writer's BaseStream, which is the same MemoryStream.
            string xml = new UTF8Encoding().GetString(((MemoryStream)xtw.BaseStream).ToArray());
            // The text is cut at the given root element, so the host receives it starting there.
            return xml.Substring(xml.IndexOf("<" + root));
        }

        // AccntName's setter reaches the grid (WPF) and cannot run here: the row is named directly.
        internal static Account Named(string name)
        {
            var account = new Account();
            // The field is looked up by its private name, so renaming it makes GetField return
            // null and this line throw.
            typeof(Account).GetField("_accntname", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(account, name);
            return account;
        }

        [Fact]
        public void ItemsAsTheScreenBuildsThemAreAcceptedByTheHost()
        {
            // "Washer" has no price or on-hand count, and its serialized row carries only
            // ItemName.
            var items = new[] { new Item { ItemName = "Bolt", Price = 12.5m, OnHand = 40 }, new Item { ItemName = "Washer" } };
            string xml = ScreenXml(new ItemList { AllItems = items }, "Items");

            // The chosen radio button goes to the host as an int, which the host records as "3"
            // for INVBTN.
            Assert.True(new ProxyToQB().SaveQBItems(xml, (int)SetUpItems.ChosenRadioButton.INVBTN));
            string sent = HostGet("import:items");
            Assert.Contains("<Item ItemName=\"Bolt\" ItemPrice=\"12.5\" ItemOnHand=\"40\" />", sent);
            Assert.Contains("<Item ItemName=\"Washer\" />", sent);
            Assert.Equal("3", HostGet("import:itemsType"));

            // A lone Item element without the Items root is expected to be refused.
            Assert.False(new ProxyToQB().SaveQBItems("<Item ItemName=\"Bolt\" />", 1));
        }

        [Fact]
        public void AccountsAsTheScreenBuildsThemAreAcceptedByTheHost()
        {
            Account checking = Named("Checking");
            // The spaces around the number are trimmed, and the open date is sent as day 5, month
            // 3 and the year, with no leading zeros.
            checking.AccntNumber = " 0042 ";
            checking.OpenBalDate = new DateTime(2014, 3, 5);
            string xml = ScreenXml(new AccountList { AllAccounts = new[] { checking } }, "QBAccountsAdd");

            Assert.True(new ProxyToQB().SaveQBAccounts(xml));
            Assert.Contains("<QBAccount AccountName=\"Checking\" AccountNo=\"0042\" AccountOpenDay=\"5\" AccountOpenMon=\"3\" AccountOpenYear=\"2014\">",
                HostGet("import:accounts"));
            // A lone account element without its root is expected to be refused.
            Assert.False(new ProxyToQB().SaveQBAccounts("<QBAccount />"));
        }

        [Fact]
        public void RemindMeLaterSetsTheHostsChecksReminder()
        {
            // The reminder reaches the host as a named command, which is recorded under
            // "last:command".
            new ProxyToQB().SetChecksReminder();
            Assert.Equal("SetupChecksReminder", HostGet("last:command"));
        }
    }
}

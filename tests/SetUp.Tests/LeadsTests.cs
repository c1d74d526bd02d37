using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using LeadCenter.Interfaces;
using LeadCenter.Model;
using LeadCenter.ViewModel;
using SetUp.ViewModel;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// Lead import (issue 7): the view model the import window's pages drive, over the lead center
    /// the leads go to. The pages themselves are controls: what their handlers do is followed here
    /// through the view model and the lead request they call.
    /// </summary>
    public class LeadsTests
    {
        private static ImportedLead Lead(string name)
        {
            return new ImportedLead { LeadName = name };
        }

        /// <summary>A fresh view model holding what the edit page holds: the given leads, then blank rows.</summary>
        private static ImportLeadsWPFViewModel Fresh(params ImportedLead[] leads)
        {
            ImportLeadsWPFViewModel.Cleanup();
            ImportLeadsWPFViewModel vm = ImportLeadsWPFViewModel.Instance;
            foreach (ImportedLead lead in leads)
                vm.Leads.Add(lead);
            for (int i = 0; i < 3; i++)
                vm.Leads.Add(new ImportedLead());
            return vm;
        }

        [Fact]
        public void DuplicatesSplitAgainstTheLeadCenterAndFixingOneListKeepsTheOther()
        {
            ILeadRequest leadCenter = LeadCenterFactory.GetLeadRequest();
            leadCenter.ImportLeads(new ObservableCollection<ImportedLead> { Lead("Held Lead") });
            ImportedLead a1 = Lead("Dup A"), a2 = Lead("Dup A"), held = Lead("held lead"), bob = Lead("New Bob");
            ImportLeadsWPFViewModel vm = Fresh(a1, held, bob, a2);

            vm.resolveLeadsDuplicates();
            Assert.Equal(new[] { bob }, vm.Leads);
            Assert.Equal(new[] { a1, a2 }, vm.DuplicateLeadsFromSource);
            Assert.Equal(new[] { held }, vm.DuplicateLeadsFromQB);
            Assert.Equal(3, vm.TotalUnresolvedLeads);

            // DuplicateLeads' Continue on the lead-center list: its renamed lead, then the other list, back into Leads.
            held.LeadName = "Held Lead 2";
            foreach (ImportedLead lead in vm.DuplicateLeadsFromQB.Concat(vm.DuplicateLeadsFromSource).ToArray())
                vm.Leads.Add(lead);
            vm.resolveLeadsDuplicates();
            Assert.Equal(new[] { bob, held }, vm.Leads);
            Assert.Equal(new[] { a1, a2 }, vm.DuplicateLeadsFromSource);
            Assert.Empty(vm.DuplicateLeadsFromQB);
        }

        [Fact]
        public void ALeadInErrorWaitsInTheImportsListToFix()
        {
            ImportedLead noName = new ImportedLead { CompanyName = "Nameless Co" }, named = Lead("Named Lead");
            ImportedLead nullName = new ImportedLead { LeadName = null, CompanyName = "Unnamed Co" };
            ImportLeadsWPFViewModel vm = Fresh(noName, named, nullName);
            vm.resolveLeadsDuplicates();
            Assert.Equal(new[] { noName, nullName }, vm.DuplicateLeadsFromSource);
            Assert.Equal(new[] { named }, vm.Leads);
        }

        private class Recorder : TraceListener
        {
            public readonly StringBuilder Text = new StringBuilder();
            public override void Write(string message) { lock (Text) Text.Append(message); }
            public override void WriteLine(string message) { lock (Text) Text.AppendLine(message); }
        }

        [Fact]
        public void HelpReachesTheLeadCenter()
        {
            Recorder recorder = new Recorder();
            Trace.Listeners.Add(recorder);
            try
            {
                ImportLeadsWPFViewModel.Instance.RaiseHelpQBCommand();
            }
            finally
            {
                Trace.Listeners.Remove(recorder);
            }
            Assert.Contains("help for import leads", recorder.Text.ToString());
        }
    }
}

// Stand-in for the host's Lead Center (LeadCenter.Interfaces / LeadCenter.ViewModel): the host's
// lead list kept in memory; help is opened from the [HelpURLs] ImportLeads setting.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using LeadCenter.Interfaces;
using LeadCenter.Model;
using ManagedConfigEngine;

namespace LeadCenter.Interfaces
{
    public interface ILeadRequest
    {
        bool IsLeadExistsByName(string leadName);
        void ImportLeads(ObservableCollection<ImportedLead> leads);
        void LaunchHelpForImportLeads();
    }
}

namespace LeadCenter.ViewModel
{
    public static class LeadCenterFactory
    {
        private static readonly LeadRequest s_request = new LeadRequest();

        public static ILeadRequest GetLeadRequest()
        {
            return s_request;
        }

        private class LeadRequest : ILeadRequest
        {
            private readonly List<string> m_leadNames = new List<string>();

            public bool IsLeadExistsByName(string leadName)
            {
                lock (m_leadNames)
                {
                    return leadName != null && m_leadNames.Exists(n => string.Equals(n, leadName.Trim(), StringComparison.OrdinalIgnoreCase));
                }
            }

            /// <summary>
            /// Adds every named lead, or none when one of the names is already held; blank rows are skipped.
            /// Within one batch names are told apart as the library's duplicate rule does: exactly, so "Zeta" and "zeta" are two leads.
            /// </summary>
            public void ImportLeads(ObservableCollection<ImportedLead> leads)
            {
                lock (m_leadNames)
                {
                    List<string> names = new List<string>();
                    foreach (ImportedLead lead in leads)
                    {
                        if (lead == null || string.IsNullOrWhiteSpace(lead.LeadName))
                        {
                            continue;
                        }
                        if (IsLeadExistsByName(lead.LeadName) || names.Contains(lead.LeadName))
                        {
                            throw new InvalidOperationException("Lead already exists: " + lead.LeadName);
                        }
                        names.Add(lead.LeadName);
                    }
                    m_leadNames.AddRange(names.ConvertAll(n => n.Trim()));
                }
            }

            public void LaunchHelpForImportLeads()
            {
                string url = ConfigEngine.Instance.GetValue("HelpURLs", "ImportLeads");
                Trace.TraceInformation("LeadCenter: help for import leads " + (url ?? "(no help link set)"));
                if (!string.IsNullOrEmpty(url))
                {
                    Process.Start(url);
                }
            }
        }
    }

    public class LeadItemViewModel
    {
        public LeadItemViewModel(LeadModel model)
        {
            Model = model;
        }

        public LeadModel Model { get; private set; }
    }

    public class LeadCenterViewModel
    {
        private static readonly LeadCenterViewModel s_instance = new LeadCenterViewModel();

        public static LeadCenterViewModel Instance
        {
            get { return s_instance; }
        }

        /// <summary>The host's Lead Center window takes the focus back; it is not rebuilt, so this is traced.</summary>
        public void RaiseSetFocusOnParent()
        {
            Trace.TraceInformation("LeadCenter: focus back to the Lead Center window");
        }
    }
}

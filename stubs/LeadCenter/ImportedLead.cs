// Stand-in for the host's LeadCenter.Model: a lead taken in from a file, address book or grid.
using System;
using System.ComponentModel;

namespace LeadCenter.Model
{
    public class ImportedLead : INotifyPropertyChanged
    {
        private string m_leadName = string.Empty;
        private string m_companyName, m_contactSalutation, m_contactFirstName, m_contactLastName, m_contactJobTitle;
        private string m_contactMainEmail, m_mainPhone, m_workPhone, m_contactWorkPhone, m_contactMobilePhone;
        private string m_workFax, m_website, m_address, m_city;

        public event PropertyChangedEventHandler PropertyChanged;

        public string LeadName { get { return m_leadName; } set { Set(ref m_leadName, value, "LeadName"); } }
        public string CompanyName { get { return m_companyName; } set { Set(ref m_companyName, value, "CompanyName"); } }
        public string ContactSalutation { get { return m_contactSalutation; } set { Set(ref m_contactSalutation, value, "ContactSalutation"); } }
        public string ContactFirstName { get { return m_contactFirstName; } set { Set(ref m_contactFirstName, value, "ContactFirstName"); } }
        public string ContactLastName { get { return m_contactLastName; } set { Set(ref m_contactLastName, value, "ContactLastName"); } }
        public string ContactJobTitle { get { return m_contactJobTitle; } set { Set(ref m_contactJobTitle, value, "ContactJobTitle"); } }
        public string ContactMainEmail { get { return m_contactMainEmail; } set { Set(ref m_contactMainEmail, value, "ContactMainEmail"); } }
        public string MainPhone { get { return m_mainPhone; } set { Set(ref m_mainPhone, value, "MainPhone"); } }
        public string WorkPhone { get { return m_workPhone; } set { Set(ref m_workPhone, value, "WorkPhone"); } }
        public string ContactWorkPhone { get { return m_contactWorkPhone; } set { Set(ref m_contactWorkPhone, value, "ContactWorkPhone"); } }
        public string ContactMobilePhone { get { return m_contactMobilePhone; } set { Set(ref m_contactMobilePhone, value, "ContactMobilePhone"); } }
        public string WorkFax { get { return m_workFax; } set { Set(ref m_workFax, value, "WorkFax"); } }
        public string Website { get { return m_website; } set { Set(ref m_website, value, "Website"); } }
        public string Address { get { return m_address; } set { Set(ref m_address, value, "Address"); } }
        public string City { get { return m_city; } set { Set(ref m_city, value, "City"); } }

        /// <summary>True when any field holds a value (a blank row is not dirty).</summary>
        public bool IsDirty
        {
            get
            {
                foreach (string value in new[] { m_leadName, m_companyName, m_contactSalutation, m_contactFirstName, m_contactLastName,
                    m_contactJobTitle, m_contactMainEmail, m_mainPhone, m_workPhone, m_contactWorkPhone, m_contactMobilePhone,
                    m_workFax, m_website, m_address, m_city })
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>A lead with data needs a name; a blank row is valid.</summary>
        public bool IsValid
        {
            get { return !IsDirty || !string.IsNullOrWhiteSpace(m_leadName); }
        }

        public bool HasErrors
        {
            get { return !IsValid; }
        }

        private void Set(ref string field, string value, string name)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasErrors"));
        }
    }

    public enum LeadOperation
    {
        ADD,
        EDIT,
        DELETE
    }

    public class LeadModel
    {
        public string LeadName { get; set; }
    }

    public class LeadInformationArgs : EventArgs
    {
        public LeadInformationArgs(LeadOperation operation, LeadCenter.ViewModel.LeadItemViewModel leadItem)
        {
            LeadOperation = operation;
            LeadItem = leadItem;
        }

        public LeadOperation LeadOperation { get; private set; }
        public LeadCenter.ViewModel.LeadItemViewModel LeadItem { get; private set; }
    }
}

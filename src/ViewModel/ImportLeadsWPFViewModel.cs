/*
 * Holds the leads being imported on a WPF import screen and sorts them into three groups: those
 * that stay in Leads, those whose names repeat within the source, and those whose names
 * leadRequest reports as already existing. resolveLeadsDuplicates clears the result collections
 * and gets a lead request through RaiseLoadData. It then groups Leads by name, moves each lead out
 * of Leads into the matching collection, or drops it. The class is a lazily created singleton that
 * Cleanup discards. It also keeps a lead count that drives HasLeads and the ContactInfoText
 * summary, window placement values, and events raised for setup commands and positioning.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using LeadCenter.Interfaces;
using LeadCenter.Model;
using LeadCenter.ViewModel;
using LeftNavigationPane.MyApplications.Model;
using ManagedCommon.Utils.Tracing;

namespace SetUp.ViewModel
{
    using ManagedConfigEngine;
  
    using SetUp.Commands;
  

    public class ImportLeadsWPFViewModel : BaseItem
    {

        #region Constructors

        private ImportLeadsWPFViewModel()
        {
            //Starting Position
            _startX = 120;
            // These back StartY, SWidth and SHeight, which callers can overwrite later.
            _startY = 120;
            _swidth = 960;
            _sheight = 600;
        }

        #endregion

        #region Static Members and variables

        private static ImportLeadsWPFViewModel _ViewModel;

        /// <summary>
        /// Drops the singleton so the next Instance read builds a new one with empty collections
        /// and the constructor's placement values.
        /// </summary>
        public static void Cleanup()
        {
            _ViewModel = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Public field that backs doContactNameValidation. It defaults to true.
        /// </summary>
        public bool _doContactNameValidation = true;

        private const string kHapId = "HAP_RPT_FIND";

        public String getHapID()
        {
            return kHapId;
        }

        /// <summary>
        /// Created lazily on the first read, without a lock.
        /// </summary>
        public static ImportLeadsWPFViewModel Instance
        {
            get
            {
                if (_ViewModel == null)
                {
                    _ViewModel = new ImportLeadsWPFViewModel();
                }
                return _ViewModel;
            }
        }

        public void resolveLeadsDuplicates()
        {
            try
            {
                // Clear prev data
                DuplicateLeadsFromSource.Clear();
                // The collections are cleared in place, not replaced, so the same bound instances
                // are reused and their setters are never called.
                DuplicateLeadsFromQB.Clear();
                NameListOfLeadsDictionary.Clear();

                // Reload Lead Names From QB !!
                RaiseLoadData();
                // leadRequest must have been set by RaiseLoadData before phase 2 queries it. With
                // no leads, the method stops after the clears.
                if (Leads.Count > 0)
                {
                    // Lists
                    ObservableCollection<ImportedLead> sourseLeads = this.Leads;
                    // These locals alias the properties' collections, so adding or removing
                    // through them changes the bound collections directly. Both loops walk a
                    // ToArray snapshot because Leads changes inside the loop, and removing from a
                    // collection while enumerating it directly would throw.
                    ObservableCollection<ImportedLead> SourceUnresolvedLeads = this.DuplicateLeadsFromSource;
                    ObservableCollection<ImportedLead> CommonLeads = this.DuplicateLeadsFromQB;


                    // Phase 1
                    // Create NameList :: nm1={leadlist1}, nm2={leadlist2, leadlist3 }, nm3={leadlist4}, ..
                    foreach (ImportedLead lead in sourseLeads.ToArray())
                    {
                        // Null entries are skipped in both phases and stay in Leads.
                        if (lead == null)
                            continue;

                        // Leads are grouped by exact LeadName, using the dictionary's default
                        // ordinal comparer: "Acme" and "acme" form separate groups. A lead with no
                        // name is grouped with the blank ones.
                        if (lead.LeadName == null)
                            lead.LeadName = string.Empty;
                        if (NameListOfLeadsDictionary.ContainsKey(lead.LeadName))
                        {
                            NameListOfLeadsDictionary[lead.LeadName].Add(lead);
                        }
                        else
                        {
                            List<ImportedLead> LeadList = new List<ImportedLead>();
                            LeadList.Add(lead);
                            NameListOfLeadsDictionary.Add(lead.LeadName, LeadList);
                        }
                    }

                    // Phase 2
                    // Update DuplicateLeadsFromSource, DuplicateLeadsFromQB and Modified Leads
                    foreach (ImportedLead lead in sourseLeads.ToArray())
                    {
                        if (lead == null)
                            continue;

                        // If there are more than one Lead with same Lead Name, has Error, or the Lead Name already exists at QuickBooks
                        if (NameListOfLeadsDictionary.ContainsKey(lead.LeadName) && NameListOfLeadsDictionary[lead.LeadName].Count > 1)
                        {
                            // Every member of a group with a shared name leaves Leads, but only
                            // modified ones go to DuplicateLeadsFromSource; unmodified duplicates
                            // are dropped. Example: with two "Acme" leads, one of them dirty, the
                            // dirty one is added and both are removed. The later pass for the
                            // second "Acme" finds the dirty one already listed, and Remove finds
                            // nothing.
                            foreach (ImportedLead templead in NameListOfLeadsDictionary[lead.LeadName].ToArray())
                            {
                                if (!SourceUnresolvedLeads.Contains(templead) && templead.IsDirty)
                                {
                                    SourceUnresolvedLeads.Add(templead);
                                }
                                sourseLeads.Remove(templead);

                            }
                        }
                        else if (lead.HasErrors)
                        {
                            // Reached only by a lead with a unique name. Errors are checked before
                            // the name lookup, so a lead with errors never reaches leadRequest.
                            SourceUnresolvedLeads.Add(lead);
                            sourseLeads.Remove(lead);
                        }                        
                        else if (leadRequest.IsLeadExistsByName(lead.LeadName))
                        {
                            // A unique, error-free name that leadRequest reports as existing goes
                            // to DuplicateLeadsFromQB.
                            CommonLeads.Add(lead);
                            sourseLeads.Remove(lead);
                        }
                        else if (!lead.IsDirty) // if Lead is not modified (i.e. ScrubbedLead == OriginalLead)
                        {
                            // A unique, error-free, new and unmodified lead is dropped. Only
                            // modified leads of this kind remain in Leads.
                            sourseLeads.Remove(lead);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception, for example from leadRequest, stops resolution with the
                // collections partly filled and Leads partly trimmed. It is only logged.
                TraceMessage.Error("Error while resolving duplicates on Import Lead" + ex);
            }
        }



        private bool _bAllowMPaste = true;
        /// <summary>
        /// Names that the lead-change handler keeps in step with add, edit and delete operations.
        /// </summary>
        private List<string> _QBLeadsList = new List<string>();

        private ObservableCollection<ImportedLead> _Leads = new ObservableCollection<ImportedLead>();
        private ObservableCollection<ImportedLead> _DuplicateLeadsFromSource = new ObservableCollection<ImportedLead>();
        private ObservableCollection<ImportedLead> _DuplicateLeadsFromQB = new ObservableCollection<ImportedLead>();
        /// <summary>
        /// Filled by resolveLeadsDuplicates. It maps each exact lead name to the leads that carry
        /// it.
        /// </summary>
        private Dictionary<string, List<ImportedLead>> _NameListOfLeadsDictionary = new Dictionary<string, List<ImportedLead>>();

        public Dictionary<string, List<ImportedLead>> NameListOfLeadsDictionary
        {
            get { return _NameListOfLeadsDictionary; }
        }
        public ObservableCollection<ImportedLead> DuplicateLeadsFromQB
        {
            get
            {
                return _DuplicateLeadsFromQB;
            }
            set
            {
                _DuplicateLeadsFromQB = value;
                NotifyPropertyChanged("DuplicateLeadsFromQB");
            }
        }

        public ObservableCollection<ImportedLead> DuplicateLeadsFromSource
        {
            get
            {
                return _DuplicateLeadsFromSource;
            }
            set
            {
                _DuplicateLeadsFromSource = value;
                NotifyPropertyChanged("DuplicateLeadsFromSource");
            }
        }

        /// <summary>
        /// Computed on each read. For example, 2 leads in DuplicateLeadsFromQB and 3 in
        /// DuplicateLeadsFromSource give 5.
        /// </summary>
        public int TotalUnresolvedLeads
        {
            get { return this.DuplicateLeadsFromQB.Count + this.DuplicateLeadsFromSource.Count; }

        }



        public ObservableCollection<ImportedLead> Leads
        {
            get
            {
                return _Leads;
            }
            set
            {
                // Notifies only when a different collection instance is assigned.
                if (_Leads != value)
                {
                    _Leads = value;
                    NotifyPropertyChanged("Leads");
                }
            }
        }

        private int _startX;
        public int StartX
        {
            get
            {
                return _startX;
            }
            set
            {
                _startX = value;
            }
        }

        private int _startY;
        public int StartY
        {
            get
            {
                return _startY;
            }
            set
            {
                _startY = value;
            }
        }

        private int _swidth;
        public int SWidth
        {
            get
            {
                return _swidth;
            }
            set
            {
                _swidth = value;
            }
        }

        private int _sheight;
        public int SHeight
        {
            get
            {
                return _sheight;
            }
            set
            {
                _sheight = value;
            }
        }


        private int mCustomers;
        private int mLeadEntities;
        private bool _hasLeads;

        /// <summary>
        /// Both this method and the LeadEntities setter go through SetHasLeadsFlag, so HasLeads
        /// follows the count after either one.
        /// </summary>
        public void setLeads(int leadEntities)
        {
            mLeadEntities = leadEntities;
            SetHasLeadsFlag();
        }

        /// <summary>
        /// A count of zero or below, negative values included, clears HasLeads.
        /// </summary>
        private void SetHasLeadsFlag()
        {
            if (mLeadEntities > 0)
            {
                HasLeads = true;

            }
            else
            {
                HasLeads = false;
            }
        }

        public int LeadEntities
        {
            get
            {
                return mLeadEntities;
            }
            set
            {
                mLeadEntities = value;
                SetHasLeadsFlag();
            }
        }

        private void FinishedDataLoading()
        {
        }

        private bool _needToLaunchQBPad;
        public bool needToLaunchQBPad
        {
            get { return _needToLaunchQBPad; }
            set { _needToLaunchQBPad = value; }
        }

       


        public bool doContactNameValidation
        {
            get { return _doContactNameValidation; }
            set { _doContactNameValidation = value; }
        }



        /// <summary>
        /// Only the reference is read-only. Callers can still change the list's contents.
        /// </summary>
        public List<string> QBLeadsList
        {
            get { return _QBLeadsList; }
            

        }

        //AllowMPaste
        public bool AllowMPaste
        {
            get
            {
                return (_bAllowMPaste);
            }
            set
            {
                _bAllowMPaste = value;
            }
        }

        private bool _bIsMPaste;
        public bool IsMPaste
        {
            get
            {
                return _bIsMPaste;
            }
            set
            {
                _bIsMPaste = value;
            }
        }

        private ILeadRequest leadRequest;
        public bool HasLeads
        {
            get
            {
                return _hasLeads;
            }
            // ContactInfoText depends on HasLeads, so its change is announced only when HasLeads
            // is set to true.
            set
            {
                _hasLeads = value;
                NotifyPropertyChanged("HasLeads");
                if (value)
                {
                    NotifyPropertyChanged("ContactInfoText");
                }
            }
        }
        private string _QBContactXML;
        private string _qbItemsXML;
        public string ContactInfoText
        {
            // For example, LeadEntities 1 gives "You've added 1 lead " and 3 gives "You've added 3
            // leads ", each ending in a space. With HasLeads false the text is empty. If HasLeads
            // is set true directly while the count is zero, the text is just "You've added ".
            get
            {
                string s = "";
                if (!HasLeads)
                {
                    return s;
                }

                s = "You've added ";
                if (LeadEntities > 0)
                {
                    s = s + LeadEntities.ToString() + " lead";
                    if (LeadEntities > 1)
                        s = s + "s";
                    s = s + " ";
                }
                return s;
            }
        }

        #endregion

        #region Events

        public event EventHandler<ExecutedCommandEventArgs> SetUpTasksWPFCommandExecuted;
        public event System.Windows.RoutedEventHandler SetupTasksLoadDataExecuted;
        public event System.Windows.RoutedEventHandler SetupInitPositionExecuted;

        #endregion

        #region Methods

        /// <summary>
        /// Replaces leadRequest with a new one from the factory. Phase 2 of resolveLeadsDuplicates
        /// relies on this call.
        /// </summary>
        internal void RaiseLoadData()
        {

            leadRequest = LeadCenterFactory.GetLeadRequest();

        }

        //Bug 517 -fix 
        private void leadActionEvents_LeadChanged(object sender, LeadInformationArgs e)
        {
            // ADD and EDIT add the lead's current name if it is not already present, and DELETE
            // removes one matching entry. List.Contains compares names case-sensitively.
            if (e.LeadOperation == LeadOperation.ADD || e.LeadOperation == LeadOperation.EDIT)
            {
                if (!_QBLeadsList.Contains(e.LeadItem.Model.LeadName))
                {
                    _QBLeadsList.Add(e.LeadItem.Model.LeadName);
                }

            }
            if (e.LeadOperation == LeadOperation.DELETE)
            {
                if (_QBLeadsList.Contains(e.LeadItem.Model.LeadName))
                {
                    _QBLeadsList.Remove(e.LeadItem.Model.LeadName);
                }
            }
        }



        /// <summary>
        /// Raised with this view model as sender and empty RoutedEventArgs.
        /// </summary>
        internal void RaiseSetupPosition()
        {
            if (SetupInitPositionExecuted != null)
            {
                SetupInitPositionExecuted(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// The item, not this view model, is passed as sender, with the command wrapped in
        /// ExecutedCommandEventArgs.
        /// </summary>
        internal void RaiseCommandExecuted(object item, CommandKind command)
        {
            if (SetUpTasksWPFCommandExecuted != null)
            {
                SetUpTasksWPFCommandExecuted(item, new ExecutedCommandEventArgs(command));
            }
        }



        internal void RaiseHelpQBCommand()
        {

            // Uses its own lead request from the factory, separate from the field set by
            // RaiseLoadData.
            var leadRequest = LeadCenterFactory.GetLeadRequest();
            leadRequest.LaunchHelpForImportLeads();
        }

        #endregion

    }
}

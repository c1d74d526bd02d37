/*
 * Gives the setup screens one object through which to read and write company data, launch actions,
 * record tracking events and query sign-in state, with nearly every method forwarding to
 * FEATURESBRIDGE and the rest to NativeMethods, IPPOperationMgr or OIIREALMMGMT. Most wrappers
 * follow one of three error patterns: show the exception in a message box, write it to
 * TraceMessage, or let it propagate. Wrappers that return bool turn a status code into true or
 * false, so a thrown exception and a failure code look the same to the caller. The only shared
 * state is a static flag that caches one OII setting across every instance.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Concurrent;
using SetUp.IPPAPIs;
using System.Resources;
using ManagedCommon.Utils.Tracing;
using System.Deployment.Application;

namespace SetUp.Utils
{
    class ProxyToQB
    {
        /// <summary>
        /// Cached result of OIIDuringCreateCompany, shared by all instances because it is static.
        /// It starts as true and changes only when that method is called with fetch set to true, so
        /// callers that never fetch always see true.
        /// </summary>
        private static bool bOIIDuringCreateCompany = true;
        

        public string GetOCDableAWSMigrationUrl(string sMsgContext)
        {
            return FEATURESBRIDGE.GetOCDableAWSMigrationUrl(sMsgContext);
        }


        /// <summary>
        /// Empty on purpose in this class: calling it has no effect and returns at once.
        /// </summary>
        public void accountsWindowClosed()
        {
        }
        /// <summary>
        /// The enum is cast to ulong before forwarding, so each TrackingCode reaches FEATURESBRIDGE
        /// as its underlying numeric value; renumbering the enum changes what is recorded.
        /// </summary>
        public void TrackFormObjEvent(Constants.TrackingCode code)
        {
            try
            {
                FEATURESBRIDGE.TrackFormObjEvent((ulong)code);
            }
            catch (Exception ex)
            {
                // This is the message-box pattern: the full exception text is shown to the user
                // and the method then returns normally, so callers never learn the event was not
                // recorded.
                MessageBox.Show(ex.ToString());
            }
        }

        public void TrackLoginSync(string eventString)
        {
            try
            {
                FEATURESBRIDGE.TrackLoginSync(eventString);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
      

        public void TrackUserSelection(string eventString)
        {
            try
            {
                FEATURESBRIDGE.TrackUserSelection(eventString);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.ToString());
            }
        }
        public void getData()
        {
            FEATURESBRIDGE.getData();
        }
        /// <summary>
        /// No try/catch here, so any exception from FEATURESBRIDGE reaches the caller.
        /// </summary>
        public Int16 GetQPaafStatus()
        {
            return FEATURESBRIDGE.GetQPaafStatus();
        }
        public void SetChecksReminder()
        {
            try
            {
                FEATURESBRIDGE.QBSetupChecksReminder();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Success means QBImportContacts returned exactly 0; any other code, positive or negative,
        /// gives false. If the call throws, the message box is shown and the initial false is
        /// returned, so a caller cannot tell an exception from an error code.
        /// </summary>
        public bool SaveQBContacts(string strXML)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.QBImportContacts(strXML) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        /// <summary>
        /// Same 0-means-success rule as SaveQBContacts; the command string is forwarded unchanged.
        /// </summary>
        public bool ExecQBCommand(string cmd)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.StartWorksExecuteQBCommand(cmd) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        /// <summary>
        /// Same as ExecQBCommand, but goes through the delayed entry point; success still depends
        /// only on that call returning 0.
        /// </summary>
        public bool ExecQBCommandDelayed(string cmd)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.StartWorksExecuteQBCommandDelayed(cmd) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        /// <summary>
        /// True only when StartWorksLaunchBrowser returns 0; the url is forwarded without any
        /// check.
        /// </summary>
        public bool LaunchBrowser(string url)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.StartWorksLaunchBrowser(url) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;

        }
        public bool CustomSalesForm()
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.StartWorksCustomSalesForm() == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        public bool LaunchQBLaunchPad()
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.QBLaunchPadWin() == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        public bool LaunchStartWorksWin()
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.StartWorksWin() == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        
        /// <summary>
        /// rbType is forwarded as given alongside the XML; success is again a return code of
        /// exactly 0.
        /// </summary>
        public bool SaveQBItems(string strXML, int rbType)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.QBImportItems(strXML, rbType) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }
        /// <summary>
        /// Unlike the neighbouring wrappers, nothing is caught here.
        /// </summary>
        public void ShowQBMessageWithLink(string msg)
        {
            FEATURESBRIDGE.ShowQBMessageWithLink(msg);
        }

        public bool SaveQBAccounts(string strXML)
        {
            bool bSuccess = false;
            try
            {
                if (FEATURESBRIDGE.QBImportAccounts(strXML) == 0)
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return bSuccess;
        }

        /// <summary>
        /// The success rule here is reversed from the import wrappers: a status greater than 0
        /// means success, and 0 or a negative value means failure. The array and len are forwarded
        /// as given, and len is not derived from the array. hParent is a window handle passed on as
        /// is.
        /// </summary>
        public bool CreateCompany(String companyName, String businessInfoxmlString,
                            int[] deselectedCOA, int len, IntPtr hParent)
        {
            int status = 0;
            try
            {
                // status stays 0 if this call throws, so the check below returns false after the
                // error dialog closes.
                status = FEATURESBRIDGE.CreateCompany(companyName, businessInfoxmlString, deselectedCOA, len, hParent);
            }
            catch (Exception ex)
            {
                // A fixed, user-facing message is shown in place of the exception text, so the
                // exception details are not kept anywhere by this method.
                MessageBox.Show("Unfortunately QuickBooks encountered an unexpected error while creating this company file. Close and restart QuickBooks and create a new company file again.", "Error creating company file");
            }
            
            if (status <= 0)
            {
                return false;
            }
            return true;
        }

        public void LaunchCustomBrowserForRSL(string url, string browserName)
        {
            FEATURESBRIDGE.LaunchCustomBrowserForRSL(url, browserName);
        }

        public string GetEIN()
        {
            return FEATURESBRIDGE.GetEIN();
        }
          
        public string GetState()
        {
            return FEATURESBRIDGE.GetLegalState();
        }

        public string GetCity()
        {
            return FEATURESBRIDGE.GetLegalCity();
        }

        public string GetZip()
        {
            return FEATURESBRIDGE.GetLegalZip();
        }
        public string GetCompanyName()
        {
            return FEATURESBRIDGE.GetCompanyName();
        }

        public string GetCompanyFilePath()
        {
            return FEATURESBRIDGE.GetCompanyFilePath();
        }

        /// <summary>
        /// Returns the file name of the company file without its directory and without a trailing
        /// ".qbw", matched in any letter case. For example, a path ending in "\Books\Acme.QBW"
        /// gives "Acme", and one ending in "Acme.bak" gives "Acme.bak". Nothing is caught, so
        /// exceptions from the path lookup reach the caller.
        /// </summary>
        public string GetCompanyFilenameFromDisk()
        {
            var filenameFromDisk = Path.GetFileName(GetCompanyFilePath());
            String CompanyFileName = "";
            const string fileExtension = ".qbw";

            if (filenameFromDisk.EndsWith(fileExtension, StringComparison.OrdinalIgnoreCase))
            {
                // Cuts off exactly the length of the extension: for "Acme.qbw" the length is 8
                // minus 4, giving Substring(0, 4) = "Acme".
                CompanyFileName = filenameFromDisk.Substring(0, filenameFromDisk.Length - fileExtension.Length);
            }
            else
            {
                CompanyFileName = filenameFromDisk;
            }

            return CompanyFileName;
        }

        /// <summary>
        /// Uses the same greater-than-zero success rule as CreateCompany. On an exception the user
        /// is told where to edit the details by hand, and false is returned.
        /// </summary>
        public bool SaveCompanyInfo(String businessInfoxmlString)
        {
            int status = 0;
            try
            {
                status = FEATURESBRIDGE.SaveCompanyInfo(businessInfoxmlString);
            }
            catch (Exception ex)
            {
                MessageBox.Show("QuickBooks encountered an unexpected error while saving this company file info. You can update the details in Company > My Company section of QuickBooks.", "Error saving company file info");
            }
            if (status <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one preference value for the given key into a fixed buffer and returns "" when the
        /// read yields nothing or throws. Errors go to the trace log only, so the user is not told.
        /// </summary>
        public String getCompanyInfoFromPref(String prefkey)
        {
            string result = "";
            int maxStrSize = 500; //string length should not be more than 500 chars.
            try
            {
                // The StringBuilder's initial capacity is the buffer handed to
                // ReadPreferencesFromDB for it to fill.
                StringBuilder pRetVal = new StringBuilder(maxStrSize);

                // The false argument is forwarded unchanged; its meaning is decided by
                // ReadPreferencesFromDB.
                NativeMethods.ReadPreferencesFromDB(prefkey, pRetVal, false);
                // An empty read leaves result at its initial "", so a missing value and an empty
                // value look the same to callers.
                if (pRetVal.ToString() != String.Empty)
                {
                    result = pRetVal.ToString();
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("getCompanyInfoFromPref: Error getting pref value");
            }
            return result;
        }

        public void SetCompanyState(String state)
        {
            try
            {
                FEATURESBRIDGE.SetCompanyState(state);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Set the PaafStatusFromESI.
        /// Called from ESI to set the paaf status according to the ESI interview
        /// </summary>
        /// <param name="paafStatus"></param>
        public void SetPaafStatusFromESI(Int16 paafStatus)
        {
            try
            {
                FEATURESBRIDGE.SetPaafStatusFromESI(paafStatus);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Set the IPNPaymentInfoStatus, the payment info being collected by
        /// the PayPal API to be used in the ESI interview
        /// </summary>
        /// <param name="IPNPaymentInfoStatus"></param>
        public void SetIPNPaymentInfoFromESI(Int16 IPNPaymentInfoStatus)
        {
            try
            {
                FEATURESBRIDGE.SetIPNPaymentInfoFromESI(IPNPaymentInfoStatus);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Forwards the email as given; no format check is done here.
        /// </summary>
        public void SetIpnEmail(String ipnEmailId)
        {
            try
            {                
                FEATURESBRIDGE.SetIpnEmail(ipnEmailId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Set the PaafMerchantOrderID.
        /// Called from ESI to set the paaf MerchatOrderID according to 
        /// the ESI interview, as when the value present in common inc dll
        /// the value is lost
        /// </summary>
        /// <param name="orderID"></param>
        public void SetPaafMerchantOrderID(long orderID)
        {
            try
            {
                FEATURESBRIDGE.SetPaafMerchantOrderID(orderID);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Set the MerchatOrderID.
        /// </summary>
        /// <param name="orderID"></param>
        public void SetMerchantOrderID(String orderID)
        {
            try
            {
                FEATURESBRIDGE.SetMerchantOrderID(orderID);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        public bool UserHasMAS()
        {
            return FEATURESBRIDGE.UserHasMAS();
        }
        public bool UserHasKeyEnterCheckService()
        {
            return FEATURESBRIDGE.UserHasKeyEnterCheckService();
        }

        public bool UserHasCheckScanService()
        {
            return FEATURESBRIDGE.UserHasCheckScanService();
        }


        /// <summary>
        /// Calls the same FEATURESBRIDGE.GetSPAStatus as GetSPAStatus further down, so both return
        /// the same value.
        /// </summary>
        public String userSPAStatusStr()
        {
            return FEATURESBRIDGE.GetSPAStatus();
        }

        public String GetIndustryName()
        {
            return FEATURESBRIDGE.GetIndustryName();
        }

        /// <summary>
        /// Get the Legal Address string
        /// </summary>
        public String GetLegalAddress()
        {
            return FEATURESBRIDGE.GetLegalAddress();
        }

        /// <summary>
        /// Get the Phone Number
        /// </summary>
        public String GetPhoneNumber()
        {
            return FEATURESBRIDGE.GetPhoneNumber();
        }

        /// <summary>
        /// Get the Company Type
        /// </summary>
        public String GetCompanyType()
        {
            return FEATURESBRIDGE.GetCompanyType();
        }

        /// <summary>
        /// eventCode is forwarded as a raw uint; no enum limits its range here.
        /// </summary>
        public void PAAFEventTracker(uint eventCode)
        {
            try
            {
                FEATURESBRIDGE.PAAFEventTracker(eventCode);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        public bool IsPaaFEnabled()
        {
            return FEATURESBRIDGE.IsPaaFEnabled();
        }

        public bool IsMASEnable()
        {
            return FEATURESBRIDGE.IsMASEnable();
        }


        public void HideLoginIconOnSuccessfulSignin()
        {
            FEATURESBRIDGE.HideLoginIconOnSuccessfulSignin();
        }


        public bool CanShowIPPWindow() 
        {
            return FEATURESBRIDGE.CanShowIPPWindow();
        }



        // Static methods
        public static bool IsSupportedSKUForEcosysytem()
        {           
            try
            {
                return FEATURESBRIDGE.IsSupportedSKUForEcosysytem();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;
        }

        public static bool IsAdminUser()
        {
            
            try
            {
                return FEATURESBRIDGE.IsAdminUser();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString()); 
            }
            return false;
        }

        /// <summary>
        /// Gets the flavor of the Premium being used
        /// </summary>
        /// <returns>Returns the flavor name</returns>
        public static string GetFlavor()
        {
            // Starts as string.Empty so callers get "" rather than null when the lookup throws;
            // this failure is only traced, not shown to the user.
            string flavorVal = string.Empty;
            try
            {
                flavorVal = FEATURESBRIDGE.GetFlavor();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error in GetFlavor method:" + ex);
            }
            return flavorVal;
        }

        /// <summary>
        /// Gets the particular addendum request information
        /// </summary>
        /// <returns>true on success, false on failure</returns>
        public bool GetADRContent(string file)
        {
            bool retVal = false;
            try
            {
                retVal = FEATURESBRIDGE.GetADRContent(file);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Returns whatever FEATURESBRIDGE reports, or false after showing the exception.
        /// </summary>
        public bool QuickSetupInitializeMiscFields()
        {
            bool retVal = false;
            try
            {
                retVal = FEATURESBRIDGE.QuickSetupInitializeMiscFields();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return retVal;
        }

        public static bool IsDataSyncSetupComplete()
        {
            try
            {
                return FEATURESBRIDGE.IsDataSyncSetupComplete();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;

        }

        public static bool IsSampleCompanyFile()
        {
            try
            {
                return FEATURESBRIDGE.IsSampleCompanyFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;
        }

        public static bool IsSingleLicense()
        {
            try
            {
                return FEATURESBRIDGE.IsSingleLicense();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;
        }

        /*** Static methods ends here ***/


        public static bool GetInstalledEmailIdFromFile(string LicenseNumber, ref string UserId)
        {
            // Returns true only when FEATURESBRIDGE reports success. In that case UserId is
            // overwritten with the string at the returned pointer; otherwise UserId keeps the
            // value the caller passed in.
            bool retVal = false;
            try
            {
                IntPtr intPtr = System.IntPtr.Zero;
                retVal = FEATURESBRIDGE.GetQBInstalledEmailId(LicenseNumber, ref intPtr);
                if (retVal == true)
                {
                    // PtrToStringAnsi copies the text into a managed string, so it must be read
                    // before the pointer is passed to DeleteString; reversing these two lines
                    // would read memory that has already been handed back.
                    UserId = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intPtr);
                    FEATURESBRIDGE.DeleteString(intPtr);
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("GetQBInstalledEmailId failed. Error:" + ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// The return value of the FEATURESBRIDGE call is not checked. If intPtr is still zero
        /// afterwards, PtrToStringAnsi returns null, and KeyValue is set to null.
        /// </summary>
        public static void GetQBInfoPrivateProfileString(string KeySection, string KeyName, ref string KeyValue)
        {
            System.IntPtr intPtr = System.IntPtr.Zero;
            try
            {
                FEATURESBRIDGE.GetQBInfoPrivateProfileString(KeySection, KeyName, ref intPtr);
                // Copy first, then pass the pointer to DeleteString, for the same reason as in
                // GetInstalledEmailIdFromFile.
                KeyValue = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intPtr);
                FEATURESBRIDGE.DeleteString(intPtr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        public string GetMasterAccountId()
        {
            return FEATURESBRIDGE.GetMasterAccountId();
        }

        public void OpenURLinQBBrowser(string pParam)
        {
            FEATURESBRIDGE.OpenURLinQBBrowser(pParam);
        }

        public string GetSBSSettingsFor(string pParam)
        {
            return FEATURESBRIDGE.GetSBSSettingsFor(pParam);
        }

        public string GetSPAStatus()
        {
            return FEATURESBRIDGE.GetSPAStatus();
        }
        /// <summary>
        /// Prefers the realm ID from FEATURESBRIDGE. It falls back to
        /// IPPOperationMgr.GetRealmToBeUsed only when that ID is null or empty, and returns "" if
        /// either call throws.
        /// </summary>
        public string GetRealmId()
        {
            string sRealmId = "";
            try
            {
                sRealmId = FEATURESBRIDGE.GetRealmId();

                //If the realm id from QB is empty, fall back to the realm to be used.
                if (string.IsNullOrEmpty(sRealmId))
                {
                    sRealmId = IPPOperationMgr.GetRealmToBeUsed();
                }
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error in GetRealmId method:" + ex);
            }

            return sRealmId;
        }
        public void OpenURLinWPFBrowser(string pParam)
        {
            FEATURESBRIDGE.OpenURLinWPFBrowser(pParam);

        }
        /// <summary>
        /// Starts at default(string), which is null, so a failed lookup returns null here, while
        /// GetAuthId below returns "" on failure; callers should handle both. The method is
        /// virtual, so a subclass can supply the email another way.
        /// </summary>
        public virtual string GetIPPEmail()
        {
            var sEmailId = default(string);
            try
            {
                sEmailId = FEATURESBRIDGE.GetIPPEmail();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error in GetIPPEmail method:" + ex);
            }
            return sEmailId;

        }


        /// <summary>
        /// Starts at "" so a thrown exception returns an empty auth ID; the method is virtual like
        /// GetIPPEmail.
        /// </summary>
        public virtual string GetAuthId()
        {
            var authId = "";
            try
            {
                authId = FEATURESBRIDGE.GetCompanyFileAuthId();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error in GetAuthId method:" + ex);
            }

            return authId;
        }

        #region OII Targeted Realm Management

        /// <summary>
        /// To track the OIIRealmMerge Event
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="actionMessage"></param>
        public static void TrackOIIRealmMergeEvent(string actionType, string actionMessage)
        {
            try
            {
                // Builds one comma-separated key=value string. For example, actionType "merge" and
                // actionMessage "ok" give "Feature=OIIRealmMerge, action_type=merge,
                // action_message=ok". The values are inserted as given, with no escaping.
                FEATURESBRIDGE.TrackOIIRealmMerge(string.Format("Feature=OIIRealmMerge, action_type={0}, action_message={1}", actionType, actionMessage));
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Tracking::TrackEvent -" + ex);
            }
        }

        /// <summary>
        /// To SET the account email id
        /// </summary>
        /// <param name="emailID"></param>
        public static void SetTheAccountEmailID(string emailID)
        {
            try
            {
                FEATURESBRIDGE.SetTheAccountEmailID(emailID);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error setting the account email ID -" + ex);
            }
        }

        /// <summary>
        /// The result comes back through the ref argument, so it stays "" if FEATURESBRIDGE does
        /// not set it or throws.
        /// </summary>
        public static string GetTheAdminEmailID()
        {
            string pAdminEmailId = "";
            try
            {
                FEATURESBRIDGE.GetTheAdminEmailID(ref pAdminEmailId);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the company email ID -" + ex);
            }
            return pAdminEmailId;
        }

        /// <summary>
        /// To read the IAM USER ID
        /// </summary>
        /// <returns></returns>
        public static string GetIAMUSERID()
        {
            // On failure the trace message mentions the company email ID, though this method reads
            // the IAM user ID; search the log for that text when tracing this method.
            string pIAMUserID = "";
            try
            {
                pIAMUserID = FEATURESBRIDGE.GetIAMUserId();
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the company email ID -" + ex);
            }
            return pIAMUserID;
        }

        /// <summary>
        /// With fetch false, returns the cached static value without calling FEATURESBRIDGE. With
        /// fetch true, it refreshes the cache first. If that refresh throws, the previous cached
        /// value, true by default, is kept and returned.
        /// </summary>
        public bool OIIDuringCreateCompany(bool fetch = false)
        {
            try
            {
                if (fetch)
                {
                    bOIIDuringCreateCompany = FEATURESBRIDGE.OIIDuringCreateCompany();

                      
                }


            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the status of the OIIDuringCreateCompany value from DCE" +  ex);
            }
            return bOIIDuringCreateCompany;
        }

        /// <summary>
        /// Returns false if OIIREALMMGMT throws. Only the exception message, not the stack trace,
        /// is logged here.
        /// </summary>
        public bool IspreroSkuStateEnabled()
        {
            var isprerosku = false;
            try
            {
                isprerosku = OIIREALMMGMT.IspreroSkuStateEnabled();

            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the status of the IspreroSkuStateEnabled value from DCE" + ex.Message);
            }
            return isprerosku;
        }

        /// <summary>
        /// Not wrapped in try/catch, so exceptions reach the caller, unlike the other static
        /// helpers.
        /// </summary>
        public static bool IsGuestUserWorkflowDisabledFromDCE()
        {
            return FEATURESBRIDGE.IsGuestUserWorkflowDisabledFromDCE();
        }

        /// <summary>
        /// Passes the fixed fact name "OII_REALMRECLAIMDATE" to the generic UpdateCFFactToEmpty; to
        /// clear a different fact, call that entry point with another name.
        /// </summary>
        public static void UpdateCFOIIReclaimFactToEmpty()
        {
            string actName = "OII_REALMRECLAIMDATE";
            try
            {
                FEATURESBRIDGE.UpdateCFFactToEmpty(actName);
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("UpdateCFOIIReclaimFactToEmpty:: Exception in IPPLogin UpdateCFOIIReclaimFactToEmpty function -" + ex);
            }
        }

        /// <summary>
        /// Exceptions are only traced, so a failed update does not stop the sign-out path that
        /// calls this.
        /// </summary>
        public static void UpdateCFOIIFlagforSignout()
        {
            try
            {
                FEATURESBRIDGE.clearOIILastLoggedInDate();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("UpdateOIIFlagforSignout:: Exception in IPPLogin UpdateOIIFlagforSignout function -" + ex);
            }
        }

        /// <summary>
        /// Returns "" if the lookup throws; the error is traced only.
        /// </summary>
        public static String GetMMAUserIdOfRealm()
        {
            string sMMAUserIdFromApi = "";
            try
            {
                sMMAUserIdFromApi = FEATURESBRIDGE.GetMMAUserIdOfRealm();
            }
            catch (Exception ex)
            {
                ManagedCommon.Utils.Tracing.TraceMessage.Error("Error in fetching the primary userId -" + ex);
            }
            return sMMAUserIdFromApi;
        }

        /// <summary>
        /// The sign-in prompt facts the host keeps for tracking.
        /// </summary>
        public enum OIIFactsFields
        {
            OII_FACTS_PRE_ADDUSER_PREROA_SHOWN,
            OII_FACTS_PRE_FILEOPEN_PREROA_SHOWN,
            OII_FACTS_CF_FOR_MYSELF,
            OII_FACTS_OII_REMAININGSKIP_DAYS,
            OII_FACTS_CF_FOR_SOMEONEELSE,
            OII_FACTS_OII_SKIPPED
        }

        public static void UpdateFactsForTracking(OIIFactsFields field, string value)
        {
            try
            {
                // The enum is cast to its integer: for example, OII_FACTS_CF_FOR_MYSELF is sent as
                // 2 and OII_FACTS_OII_SKIPPED as 5, with value passed as a string.
                FEATURESBRIDGE.UpdateFactsForTracking((int)field, value);
            }
            catch (Exception ex)
            {
                // The field name is concatenated into the log line, so the trace shows the enum
                // name, not its number.
                TraceMessage.Error("Error updating the tracking fact " + field + " -" + ex);
            }
        }

        /// <summary>
        /// Stores the given email as the company owner's (admin) email in the file's preferences.
        /// </summary>
        public static void SetOwnersEmailIDFromPrefs(string emailId)
        {
            try
            {
                FEATURESBRIDGE.SetOwnersEmailIDFromPrefs(emailId);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error setting the owner's email ID -" + ex);
            }
        }

        /// <summary>
        /// strMessage is forwarded as is; a failure is traced only, never shown to the user.
        /// </summary>
        public static void TrackROAE(string strMessage)
        {
            try
            {
                FEATURESBRIDGE.TrackROAE(strMessage);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Tracking::TrackEvent -" + ex.ToString());
            }
        }
        /// <summary>
        /// Goes through OIIREALMMGMT rather than FEATURESBRIDGE; exceptions are traced and
        /// swallowed, so callers get no sign of failure.
        /// </summary>
        public static void CheckAndUpdateQBDTGrant()
        {
            try
            {
                OIIREALMMGMT.CheckAndUpdateQBDTGrant();
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error in CheckAndUpdateQBDTGrant proxytoqb.cs  -"+ex.ToString());
            }
        }



        #endregion
    }

}

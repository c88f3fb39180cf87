/*
 * Runs one sync or download pass between a web API and a QBFC company-file session, then exits or
 * closes. Form1_Shown gets its mode either from the activation query string through ValidateUser
 * or from Global. It then opens the session, builds one request set at the newest qbXML version
 * the host supports, and calls the entity routines that the mode code selects. Those routines
 * share this form's fields: the request set, the mode flags set around each call, stopFlow for
 * early exit, and allError for failures gathered while logging. Failed API posts go to a dated log
 * file in the Personal folder, and most of them end the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalveDor.Data;
using Interop.QBFC13;
using Newtonsoft.Json;
using System.IO.Compression;
using Newtonsoft.Json.Serialization;
using System.Collections.Specialized;
using System.Configuration;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        int maxRecords = 5;
        Dictionary<string, dynamic> objHome;
        bool noEmployees = false;
        int noServiceItems = 0;
        bool endTaskSession = true;
        string userId = "0";

        string strCust = "Customers:Projects", strEmp = "Employees", strClasses = "Classes", strPaymentterms = "Payment Terms", strSalesRep = "Sales Rep", strSalesTaxItems = "Sales Tax Items";
        string strAccounts = "Accounts";
        string strServiceItems = "Service Items";
        string strVen = "Vendors";
        string appId = "YOUR_APP_ID";
        string appName = "WelbeVio QuickBooks Sync Tool";

        string syncDownload = "", downloadAll = "", qbFilePath = "";
        int timeSheetDownLoaded = 0, expDownloaded = 0, errExpId = 0, errTimeId = 0;
        string strSyncDownload = "";
        
        
        string country, appPriority = "1";
        bool empty = false;

        
        List<int> projId = new List<int>();
        List<int> empId = new List<int>(), vendIds = new List<int>(), classIds = new List<int>(), accIds = new List<int>(), taskIds = new List<int>();
        bool updateSyncStatus = false, updateFalseAccount = false, updateFullSync = false;

        DateTime? invoiceEndDate, invoiceStartDate;
        private NameValueCollection queryParameters = new NameValueCollection();

        /// <summary>
        /// Only the exact value "0" turns reverse sync off; any other value, including a missing
        /// key (which yields null), turns it on.
        /// </summary>
        bool reverseSync = ConfigurationSettings.AppSettings["reverseSync"] == "0" ? false : true;
        bool log = false;
        /// <summary>
        /// Cleared at the start of Form1_Shown and checked after the first steps of most modes;
        /// when it is true the pass returns before the completion message.
        /// </summary>
        bool stopFlow = false;
        /// <summary>
        /// Collects the message text only when updateData could not write its log file; growth
        /// stops once it reaches 5000 characters, and only the comma-separated mode shows it to the
        /// user.
        /// </summary>
        string allError = "";
        int BillableStatus = 0;

        /// <summary>
        /// Built once per run by getLatestMsgSetRequest and set to continue on error, so one bad
        /// record does not stop the rest of a batch.
        /// </summary>
        IMsgSetRequest requestSet;
        bool booSessionBegun;
        QBSessionManager sessionManager;
        IMsgSetResponse msgSetRs;

        private ProgressBar pbSyncProgressBar;
        private Label lblSyncing;
        private Label lblSyncNumber;
        private Label lblSuccess;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Adds the product version to the window title and blanks the status labels and progress
        /// bar until a sync reports progress.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.Text = this.Text + " (v " + Application.ProductVersion + ")";
            lblSuccess.Text = "";
            lblSyncNumber.Text = "";
            lblSyncing.Text = "";
            pbSyncProgressBar.Visible = false;
        }
        /// <summary>
        /// Drives the whole run once the form appears, so every path, including an early return or
        /// an exception, passes through the finally block and closes the session.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            try
            {

                this.stopFlow = false;
                // Launched standalone, the mode and user come from the activation query string;
                // launched from the host application, they are read from Global and no API user
                // check takes place.
                if (Global.fromApplication == false)
                {
                    //validate user
                    ValidateUser();
                    // Fewer than six query parameters means there is no usable launch data, so
                    // Global.runForm2 is flagged and nothing is synced.
                    if (this.queryParameters.Count < 6)
                    {
                        Global.runForm2 = true;
                        return;
                    }
                }
                else
                {
                    userId = Global.toolId;
                    syncDownload = Global.toolEntity;
                }


                //check if db empty
                if (emptyDb())
                    this.empty = true;

                //load headers
                getHomeCompanyInfo();

                //connect to quickbooks
                booSessionBegun = false;
                // The session must be open before validateQBPath and getLatestMsgSetRequest,
                // because both use sessionManager.
                beginSession();

                //check if qb company file opened
                validateQBPath(sessionManager);

                //prepare
                requestSet = getLatestMsgSetRequest(sessionManager);

                //needs to set it to continue. if there's some error in single record then sync stop for multiple records
                requestSet.Attributes.OnError = Interop.QBFC13.ENRqOnError.roeContinue;

                //sync
                if (syncDownload == "s")
                {
                    // In a full sync only a standalone launch sets updateFullSync; it is set
                    // around the whole sequence so it holds during every entity routine and is
                    // cleared after the message.
                    if(Global.fromApplication == false)
                        updateFullSync = true;
                    else
                        updateFullSync = false;
                    // Records the verb for the current mode, "Syncing" here and "Downloading" in
                    // the download modes.
                    strSyncDownload = "Syncing";
                    SyncCustomers_Click();
                    // Only the customer step is checked for stopFlow; once it passes, every
                    // remaining step and the reverse sync run even if a later step sets stopFlow.
                    if (this.stopFlow) return;
                    SyncEmployee_Click();
                    SyncVendors_Click();
                    SyncClasses_Click();
                    SyncAccounts_Click();                    
                    SyncServiceItem_Click();
                    if (Global.InvoiceUser)
                    {
                        SyncSalesRep_Click();
                        SyncSalesTax_Click();
                        SyncPaymentTerms_Click();
                    }
                    // Reverse sync runs after all forward entity syncs, so the entities have
                    // already been pushed before their reverse sync.
                    if (reverseSync)
                    {
                        ReverseSyncCustomer();
                        ReverseSyncEmployees();
                        ReverseSyncVendors();
                        ReverseSyncClasses();
                        ReverseSyncAccounts();
                        ReverseSyncTask();
                    }
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateFullSync = false;
                }
                else if (syncDownload == "d")
                {
                    // "d" downloads timesheets and then expenses, each followed by a reset of its
                    // error id, and reports both counters in one message.
                    strSyncDownload = "Downloading";
                    btnDownTime_Click();
                    if (this.stopFlow) return;
                    errTimeId = 0;
                    btnDownloadExpense_Click();
                    errExpId = 0;
                    MessageBox.Show(timeSheetDownLoaded + " timesheet downloaded." + expDownloaded + " expense downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                    Global.IsDownloadCompleted = true;
                
                }
                else if (syncDownload == "de")
                {
                    // For a standalone launch updateSyncStatus stays true during the download;
                    // from the host application it stays false and downloadAll is forced to "0".
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                    {
                        updateSyncStatus = false;
                        downloadAll = "0";
                    }
                    strSyncDownload = "Downloading";
                    btnDownloadExpense_Click();
                    if (this.stopFlow) return;
                    errExpId = 0;
                    MessageBox.Show(expDownloaded + " expense downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                    
                    Global.IsDownloadCompleted = true;
                
                }
                else if (syncDownload == "dt")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                    {
                        updateSyncStatus = false;
                        downloadAll = "0";
                    }
                    strSyncDownload = "Downloading";
                    btnDownTime_Click();
                    if (this.stopFlow) return;
                    errTimeId = 0;
                    MessageBox.Show(timeSheetDownLoaded + " timesheet downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                    
                    Global.IsDownloadCompleted = true;
                
                }
                else if (syncDownload == "di")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                    {
                        updateSyncStatus = false;
                        downloadAll = "0";
                    }
                    strSyncDownload = "Downloading";
                    DownloadInvoice();
                    if (this.stopFlow) return;
                    errTimeId = 0;
                    MessageBox.Show(timeSheetDownLoaded + " Invoice downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;

                    Global.IsDownloadCompleted = true;

                }
                else if (syncDownload == "e")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncEmployee_Click();if (this.stopFlow) return;
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "p")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncSalesRep_Click();
                    SyncCustomers_Click();
                    if (Global.InvoiceUser)
                    {
                        SyncPaymentTerms_Click();
                    }
                    if (this.stopFlow) return;
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "v")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncVendors_Click();
                    SyncSalesTax_Click();
                    if (this.stopFlow) return;
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "c")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncClasses_Click();
                    if (Global.InvoiceUser)
                    {
                        SyncSalesRep_Click();
                        SyncPaymentTerms_Click();
                    }
                    if (this.stopFlow) return;
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;

                }
                else if (syncDownload == "a")
                {
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncAccounts_Click();
                    if (this.stopFlow) return;
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "t")
                {
                    // Mode "t" runs accounts with updateFalseAccount set, posts a count of -1 for
                    // entity "t" to the sync-status endpoint, and then syncs service items with
                    // updateSyncStatus set. The post and both flags apply only to a standalone
                    // launch.
                    if (Global.fromApplication == false)
                        updateFalseAccount = true;
                    else
                        updateFalseAccount = false;
                    SyncAccounts_Click();
                    if (this.stopFlow) return;
                    updateFalseAccount = false;
                    // Gives a JSON body such as {"count":"-1","entity":"t","userId":"42"} for
                    // userId 42.
                    string inputString = "{\"count\":\"" + (-1) + "\",\"entity\":\"t\",\"userId\":\"" + this.userId + "\"}";
                    if (Global.fromApplication == false)
                        updateData(APIUrl.updateSyncStatus, inputString);
                    if (Global.fromApplication == false)
                        updateSyncStatus = true;
                    else
                        updateSyncStatus = false;
                    SyncServiceItem_Click();
                    if (Global.InvoiceUser)
                    {
                        SyncSalesRep_Click();
                        SyncPaymentTerms_Click();
                    }
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "ta")
                {

                    // "ta" and "pt" set their flags and post unconditionally, whatever
                    // Global.fromApplication is, and they never check stopFlow.
                    updateSyncStatus = true;
                    SyncVendors_Click();
                    SyncSalesTax_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "pt")
                {
                    updateFalseAccount = true;
                    SyncAccounts_Click();
                    updateFalseAccount = false;
                    string inputString = "{\"count\":\"" + (-1) + "\",\"entity\":\"t\",\"userId\":\"" + this.userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, inputString);
                    updateSyncStatus = true;
                    SyncServiceItem_Click();
                    if (Global.InvoiceUser)
                    {
                        SyncSalesRep_Click();
                        SyncPaymentTerms_Click();
                    }
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else
                {
                    updateSyncStatus = false;
                    
                    // Any other mode is read as a comma-separated list such as "p,e,v", and each
                    // entry is handled in order.
                    List<string> entities = syncDownload.Split(',').ToList();
                    foreach (string entity in entities)
                    {
                        // Codes that match no case, including "s" and the download codes, are
                        // skipped without a message.
                        switch (entity)
                        {
                            case "p":
                                SyncSalesRep_Click();
                                SyncCustomers_Click();
                                if (Global.InvoiceUser)
                                {
                                    SyncPaymentTerms_Click();
                                }
                                if (this.stopFlow)
                                    return;
                                break;
                            case "e":
                                SyncEmployee_Click();
                                if (this.stopFlow)
                                    return;
                                break;
                            case "a":
                                SyncAccounts_Click();
                                if (this.stopFlow)
                                    return;
                                break;
                            case "t":
                                if (Global.fromApplication == false)
                                    updateFalseAccount = true;
                                else
                                    updateFalseAccount = false;
                                SyncAccounts_Click();
                                if (this.stopFlow)
                                    return;
                                updateFalseAccount = false;
                                string inputString = "{\"count\":\"" + (-1) + "\",\"entity\":\"t\",\"userId\":\"" + this.userId + "\"}";
                                if (Global.fromApplication == false)
                                    updateData(APIUrl.updateSyncStatus, inputString);
                                if (Global.fromApplication == false)
                                    updateSyncStatus = true;
                                else
                                    updateSyncStatus = false;
                                SyncServiceItem_Click();
                                if (Global.InvoiceUser)
                                {
                                    SyncSalesRep_Click();
                                    SyncPaymentTerms_Click();
                                }
                                break;
                            case "c":
                                SyncClasses_Click();
                                if (this.stopFlow)
                                    return;
                                break;
                            case "v":
                                SyncVendors_Click();
                                SyncSalesTax_Click();
                                if (this.stopFlow)
                                    return;
                                break;
                        }
                    }
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Only this branch shows the gathered failures, with a prefix, after the
                    // completion message.
                    if (allError != "")
                    {
                        allError =  "Some of the entities could not be synced! Please contact support@welbevio.com for further assistance.\r\n" + allError;
                        MessageBox.Show(allError, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }



                //exit
                if (Global.fromApplication == false)
                {
                    // A standalone run ends the whole process; a run started from the host
                    // application closes only this form.
                    endSession();
                    Environment.Exit(0);
                }
                else
                    this.Close();
            }
            catch (Exception ex)
            {
                // Any exception in the run is passed to logExceptions under the label "projects";
                // the finally block still closes the session.
                logExceptions(ex, "projects");
            }
            finally
            {
                endSession();
            }
        }

        /// <summary>
        /// Reads launch parameters by position: 0 site code, 1 site key, 2 folder name, 3 mode, 4
        /// download-all flag, 5 user id. Only 0, 1, 2 and 5 are sent to the API.
        /// </summary>
        private void ValidateUser()
        {
            queryParameters = GetQueryStringParameters();
            if (this.queryParameters.Count < 6)
            {
                
                this.Close();                
            }
            else
            {
                // The JSON is built by concatenation with a trailing comma after each pair; that
                // comma is cut before the closing brace.
                string inputString = "{";
                inputString = inputString + "\"SiteCode\":\"" + queryParameters[0] + "\",";
                inputString = inputString + "\"SiteKey\":\"" + queryParameters[1] + "\",";
                inputString = inputString + "\"FolderName\":\"" + queryParameters[2] + "\",";                
                inputString = inputString + "\"UserId\":\"" + queryParameters[5] + "\",";                
                // For example `{"SiteCode":"a",…,"UserId":"7",` loses its last character and
                // becomes `{…"UserId":"7"}`.
                inputString = inputString.Substring(0, inputString.Length - 1) + "}";
                this.userId = updateData(APIUrl.getUserId, inputString);
                // The API returns the user id as text; a zero ends the process, and updateData
                // also returns "0" on its failure paths.
                if (Convert.ToInt32(this.userId) == 0)
                {
                    endSession();
                    Environment.Exit(0);                    
                }
                else
                {
                    // The mode code is lowercased, so "S" and "s" choose the same branch.
                    syncDownload = queryParameters[3].ToLower();
                    downloadAll = queryParameters[4];
                }
            }
        }
        /// <summary>
        /// Returns the parsed query of the ClickOnce activation URI. It returns an empty collection
        /// when the app is not network deployed, when the query is empty, or when any exception is
        /// raised, so callers see only a count below six.
        /// </summary>
        private NameValueCollection GetQueryStringParameters()
        {
            NameValueCollection nvc = new NameValueCollection();
            try
            {
                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                {
                    string queryString = string.Empty;

                    if (string.IsNullOrEmpty(System.Deployment.Application.ApplicationDeployment.CurrentDeployment.ActivationUri.Query))
                    {
                    }
                    else
                    {
                        queryString = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.ActivationUri.Query;
                        nvc = System.Web.HttpUtility.ParseQueryString(queryString);
                    }
                }
            }
            catch (Exception)
            {
            }
            return nvc;

        }
        #region api
        /// <summary>
        /// Posts a JSON string and returns the response text; on failure it logs, then either
        /// returns "" or ends the process.
        /// </summary>
        public string updateData(string url, string obj)
        {
            try
            {
                return Http.Post(url, obj);

            }
            catch (Exception ecp)
            {
                string message = "";
                try
                {
                    string dPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    // The log name holds the day, month and year with no zero padding, joined by
                    // hyphens, and it is shared with SaveLog, so entries from both land in the
                    // same file each day.
                    string sSourcePath = dPath + "\\logTR" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Year + ".txt";
                    if (!File.Exists(sSourcePath))
                    {
                        File.Create(sSourcePath).Close();
                    }
                    StreamWriter swLog = File.AppendText(sSourcePath);
                    using (swLog)
                    {
                        swLog.WriteLine("\r\nLog: ");
                        swLog.WriteLine("{0}", System.DateTime.Now.ToString());
                        List<string> linkArray = url.Split('/').ToList();
                        // When launch parameters exist, the site key is masked: the SK field is
                        // written as *** and its value is replaced inside the posted body. Only
                        // the last URL path segment is logged, as the method name.
                        if (queryParameters.Count > 3)
                        {
                            message = "Error Message:" + ecp.Message + "\r\nUS:" + userId + "\r\n\"SC\":\"" + queryParameters[0] + "\",\"SK\":\"" + "***" + "\r\n\"FN\":\"" + queryParameters[2] + "\r\nMTHD:" + linkArray[linkArray.Count - 1] + "\r\nOBJ:" + obj.Replace("\"SiteKey\":\"" + queryParameters[1] + "\"", "\"SiteKey\":\"***\"");

                        }
                        else
                        {
                            message = "Error Message:" + ecp.Message + "\r\nUS:" + userId + "\r\n\r\nMTHD:" + linkArray[linkArray.Count - 1] + "\r\nOBJ:" + obj;
                        }
                        swLog.WriteLine(message);

                        swLog.Flush();
                        swLog.Close();
                    }
                    {
                        // Any URL containing updatelastsyncdate, in any case, fails silently with
                        // "" once it is logged; every other failure shows a message and ends the
                        // process.
                        if (url.ToLower().Contains("updatelastsyncdate"))
                            return "";
                        MessageBox.Show("There was an error while sync/download. A log file has been created at " + sSourcePath + ". Please mail the file at support@welbevio.com for support.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Environment.Exit ends the process here, so the return below is never
                        // reached in practice.
                        endSession();
                        Environment.Exit(0);
                        return "0";
                    }
                }
                catch (Exception)
                {
                    // Reached only when writing the log fails. The message, possibly still empty,
                    // is kept in allError instead, and "0" is returned so the caller carries on.
                    if(allError.Length < 5000)
                        allError = allError + message;
                    return "0";
                }
            }
        }

        #endregion
        /// <summary>
        /// Appends a timestamped entry to the same daily log file that updateData uses, creating
        /// the file if needed; it does not catch I/O errors.
        /// </summary>
        public void SaveLog(string Message)
        {
            string dPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string sSourcePath = dPath + "\\logTR" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Year + ".txt";
            if (!File.Exists(sSourcePath))
            {
                File.Create(sSourcePath).Close();
            }
            StreamWriter swLog = File.AppendText(sSourcePath);
            using (swLog)
            {
                swLog.WriteLine("\r\nLog: ");
                swLog.WriteLine("{0}", System.DateTime.Now.ToString());
                swLog.WriteLine(Message);

                swLog.Flush();
                swLog.Close();
            }

        }

        private double QBFCLatestVersion(Interop.QBFC13.QBSessionManager SessionManager)
        {
            // Asks for host information at qbXML 1.0, the lowest version, so the query works
            // before the supported versions are known.
            IMsgSetRequest requestSet0 =
          SessionManager.CreateMsgSetRequest("US", 1, 0);
            requestSet0.AppendHostQueryRq();
            IMsgSetResponse responseSet0 = SessionManager.DoRequests(requestSet0);
            IResponse response0 = responseSet0.ResponseList.GetAt(0);
            IHostRet hostRet = response0.Detail as IHostRet;
            try
            {
                // Keeps the host country upper-cased in the country field as a side effect of the
                // version probe.
                country = hostRet.Country.GetValue().ToUpper();
            }
            catch
            {
                // If the host gives no country value, the field is set to null.
                this.country = null;
            }

            IBSTRList supportedVersions = hostRet.SupportedQBXMLVersionList;
            int i;
            double num,
              maxSupportedVersion = 0;
            // Scans every supported version string for the highest value, e.g. "12.0" and "13.0"
            // give 13.0; an empty list leaves 0.
            for (i = 0; i <= supportedVersions.Count - 1; i++)
            {
                num = Convert.ToDouble(supportedVersions.GetAt(i));
                if (num > maxSupportedVersion)
                {
                    maxSupportedVersion = num;
                }
            }
            return maxSupportedVersion;
        }

        /// <summary>
        /// Creates the request set used for the rest of the run, at the newest qbXML version both
        /// the host and this QBFC13 interop can handle.
        /// </summary>
        public IMsgSetRequest getLatestMsgSetRequest(Interop.QBFC13.QBSessionManager sessionManager)
        {
            double versionNumber = QBFCLatestVersion(sessionManager);
            short qbXMLMajorVer = 0;
            short qbXMLMinorVer = 0;
            // Versions are rounded down to a whole major number with minor 0, and anything at or
            // above 13 is capped to 13.0. For example 12.5 gives 12.0, and 14.0 gives 13.0.
            if (versionNumber >= 13.0)
            {
                qbXMLMajorVer = 13;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 12.0)
            {
                qbXMLMajorVer = 12;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 11.0)
            {
                qbXMLMajorVer = 11;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 10.0)
            {
                qbXMLMajorVer = 10;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 9.0)
            {
                qbXMLMajorVer = 9;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 8.0)
            {
                qbXMLMajorVer = 8;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 7.0)
            {
                qbXMLMajorVer = 7;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 6.0)
            {
                qbXMLMajorVer = 6;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 5.0)
            {
                qbXMLMajorVer = 5;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 4.0)
            {
                qbXMLMajorVer = 4;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 3.0)
            {
                qbXMLMajorVer = 3;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 2.0)
            {
                qbXMLMajorVer = 2;
                qbXMLMinorVer = 0;
            }
            else if (versionNumber >= 1.1)
            {
                // Only the range from 1.1 to below 2.0 keeps a minor version, giving 1.1.
                qbXMLMajorVer = 1;
                qbXMLMinorVer = 1;
            }
            else
            {
                // Anything below 1.1, including the 0 returned when no versions were listed, falls
                // back to 1.0 and shows an advisory message.
                qbXMLMajorVer = 1;
                qbXMLMinorVer = 0;
                MessageBox.Show("It seems that you are running QuickBooks 2002 Release 1. We strongly recommend that you use QuickBooks' online update feature to obtain the latest fixes and enhancements", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // The request set is always created with the "US" country code; the country read
            // during the probe is not used here.
            return sessionManager.CreateMsgSetRequest("US", qbXMLMajorVer, qbXMLMinorVer);

        }
    }
}

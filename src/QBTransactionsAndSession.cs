/*
 * Posts expense transactions to a QBFC session, finds existing bills, checks and credit card
 * charges, and reports what it finds back through updateData. It also checks the company file path
 * and the framework release, turns exceptions into messages or a process exit, and runs the sync
 * and download jobs. All of this runs through one sessionManager and the shared msgSetRs field.
 * beginSession must run before any request, and endSession must run before each Environment.Exit.
 * initiateSyncDownload picks the steps to run from a short code and closes the form when it is
 * done.
 */
using System;
using System.Windows.Forms;
using Interop.QBFC13;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using JalveDor.Data;
using System.Web.Script.Serialization;
using System.Deployment.Application;
using Microsoft.Win32;
using System.Diagnostics;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sends a prepared request and writes the result back against the expense items. If
        /// qbListId is empty, it runs msgSetRequest and reads the first response as a bill
        /// (billCheckCC 1), a check (2) or a credit card charge (3). A found TxnID goes to
        /// updateExpense; otherwise an empty ChequeNumber goes to updateQBListIdExpense and the
        /// status is reported. If qbListId is given, no request is sent and that id is recorded
        /// directly. expenseItemIds must have at least one character, because its last character is
        /// always dropped.
        /// </summary>
        private void sendTransactionInQB(string qbListId, int billCheckCC, string expenseItemIds, IMsgSetRequest msgSetRequest)
        {
            try
            {
                // A non-empty qbListId means the transaction already has an id, so the QBFC round
                // trip is skipped and the else branch only records that id.
                if (qbListId == null || qbListId == "")
                {
                    // This overwrites the shared msgSetRs field. Any other method that reads
                    // msgSetRs afterwards sees this response.
                    msgSetRs = sessionManager.DoRequests(msgSetRequest);
                    // Only a set with exactly one response is handled. With zero or several
                    // responses the method does nothing: no update, no label change and no counter
                    // increment.
                    if (msgSetRs.ResponseList.Count == 1)
                    {
                        IResponse response = msgSetRs.ResponseList.GetAt(0);
                        string txnId = "";
                        int txnNumber = 0;
                        // These defaults stay in place when the response detail does not cast to
                        // the expected return type. txnId stays "", so the error branch runs.
                        DateTime transactionDate = new DateTime();
                        // Any billCheckCC value other than 1, 2 or 3 matches no branch, and the
                        // response is ignored silently.
                        if (billCheckCC == 1)
                        {
                            IBillRet billRet = response.Detail as IBillRet;
                            // The as-cast gives null when the response holds a different return
                            // type, for example an error status with no detail. In that case the
                            // TxnID read is skipped.
                            if (billRet != null)
                            {
                                txnId = billRet.TxnID.GetValue();
                                txnNumber = billRet.TxnNumber.GetValue();
                                transactionDate = billRet.TxnDate.GetValue();
                            }

                            if (txnId == "" || txnId == null)
                            {
                                // The Substring call drops the last character of expenseItemIds.
                                // For example, "12,15," becomes "12,15". An empty string here
                                // makes Substring throw, and the catch below rethrows it.
                                string updateJson = "{\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"\"}";
                                updateData(APIUrl.updateQBListIdExpense, updateJson);
                                SendErrorToEZ("employeeexpenseitem", response.StatusCode.ToString() + response.StatusMessage + response.StatusSeverity);
                                lblSuccess.Text = "Error in Downloading";
                                lblSuccess.Update();
                            }
                            else
                            {
                                // The field names do not match the values they carry.
                                // ChequeAccountID gets the transaction number and ChequeNumber
                                // gets the TxnID. DateTime and bool are turned into text with the
                                // current culture's ToString, so IsOpen is sent as "True" or
                                // "False".
                                string updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"IsOpen\":\"" + (BillableStatus == 1) + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);
                                lblSuccess.Text = "Download Successful";
                                lblSuccess.Update();
                                // expDownloaded is only incremented on success.
                                // initiateSyncDownload shows this count in its final message.
                                expDownloaded++;
                            }

                        }
                        else if (billCheckCC == 2)
                        {
                            // This is the same flow as the bill branch, but it reads an ICheckRet
                            // from the response detail.
                            ICheckRet checkRet = response.Detail as ICheckRet;
                            if (checkRet != null)
                            {
                                txnId = checkRet.TxnID.GetValue();
                                txnNumber = checkRet.TxnNumber.GetValue();
                                transactionDate = checkRet.TxnDate.GetValue();
                            }

                            if (txnId == "" || txnId == null)
                            {
                                string updateJson = "{\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"\"}";
                                updateData(APIUrl.updateQBListIdExpense, updateJson);
                                SendErrorToEZ("employeeexpenseitem", response.StatusCode.ToString() + response.StatusMessage + response.StatusSeverity);
                                lblSuccess.Text = "Error in Downloading";
                                lblSuccess.Update();
                            }
                            else
                            {
                                string updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"IsOpen\":\"" + (BillableStatus == 1) + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);
                                lblSuccess.Text = "Download Successful";
                                lblSuccess.Update();
                                expDownloaded++;
                            }
                        }
                        else if (billCheckCC == 3)
                        {
                            // This is the same flow again, but it reads an ICreditCardChargeRet
                            // from the response detail.
                            ICreditCardChargeRet creditCardRet = response.Detail as ICreditCardChargeRet;
                            if (creditCardRet != null)
                            {
                                txnId = creditCardRet.TxnID.GetValue();
                                txnNumber = creditCardRet.TxnNumber.GetValue();
                                transactionDate = creditCardRet.TxnDate.GetValue();
                            }

                            if (txnId == "" || txnId == null)
                            {
                                string updateJson = "{\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"\"}";
                                updateData(APIUrl.updateQBListIdExpense, updateJson);
                                SendErrorToEZ("employeeexpenseitem", response.StatusCode.ToString() + response.StatusMessage + response.StatusSeverity);
                                lblSuccess.Text = "Error in Downloading";
                                lblSuccess.Update();
                            }
                            else
                            {
                                string updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"IsOpen\":\"" + (BillableStatus == 1) + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);
                                lblSuccess.Text = "Download Successful";
                                lblSuccess.Update();
                                expDownloaded++;
                            }
                        }
                    }
                }
                else
                {
                    // Because no request was sent, the known qbListId goes straight into
                    // ChequeNumber. No date or transaction number is included.
                    string updateJson = "{\"Description\":\"" + expenseItemIds.Substring(0, expenseItemIds.Length - 1) + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + qbListId + "\"}";
                    updateData(APIUrl.updateQBListIdExpense, updateJson);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks for checks that already exist for this expense and returns the TxnID of the last
        /// one whose memo matches. Each match also posts its date, number and id to updateExpense
        /// against item.EmployeeExpenseItemID. If there is no match, an error status or an
        /// unexpected response type, the method returns "".
        /// </summary>
        private string FindCheckTransactionInQB(Expense item)
        {
            string txnId = "";
            try
            {
                
                ICheckRetList checkRetList = null;
                // A fresh request set from getLatestMsgSetRequest keeps the query apart from
                // requests built earlier.
                IMsgSetRequest msgSetRequest = getLatestMsgSetRequest(sessionManager);

                // roeContinue lets the set go on after an error. The status code is checked below
                // instead of relying on an exception.
                msgSetRequest.Attributes.OnError = ENRqOnError.roeContinue;

                ICheckQuery checkQuery = msgSetRequest.AppendCheckQueryRq();
                checkQuery.metaData.SetValue(ENmetaData.mdNoMetaData);

                // Setting the same date as both From and To limits the query to checks dated
                // exactly on item.ExpenseDate.
                checkQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(item.ExpenseDate);
                checkQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(item.ExpenseDate);

                // The entity filter (VendorName) and the account filter (CCAccountName) both apply
                // together with the date. Only checks that meet all three filters come back.
                checkQuery.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(item.VendorName);
                checkQuery.ORTxnQuery.TxnFilter.AccountFilter.ORAccountFilter.FullNameList.Add(item.CCAccountName);

                // This overwrites the shared msgSetRs. Only the first response is read, because
                // only one query was appended.
                msgSetRs = sessionManager.DoRequests(msgSetRequest);
                if (msgSetRs == null | msgSetRs.ResponseList == null | msgSetRs.ResponseList.Count <= 0)
                {
                    return txnId;
                } 
                 
                if (msgSetRs.ResponseList.Count > 0)
                {
                    IResponse response = msgSetRs.ResponseList.GetAt(0);
                    if (response != null)
                    {
                        // Any non-zero status ends the search with "". This includes statuses
                        // where nothing was found.
                        if (response.StatusCode != 0)//0 is success
                        {
                            return txnId;
                        }  
                    } 
                    if (response == null | response.Type == null | response.Detail == null | response.Detail.Type == null)
                        return txnId;
                    // The response type and the detail type must both match a check query before
                    // the detail is treated as a list of checks.
                    if (response.Type.GetValue() == ENResponseType.rtCheckQueryRs && response.Detail.Type.GetValue() == ENObjectType.otCheckRetList)
                    {

                        checkRetList = response.Detail as ICheckRetList;
                    }
                    else
                        return txnId;


                    if (checkRetList != null)
                    {
                        // Every entry is checked. A later memo match overwrites txnId and sends
                        // another update, so with duplicates the last match is returned and each
                        // match is posted.
                        for (int i = 0; i <= checkRetList.Count - 1; i++)
                        {
                            ICheckRet checkRet = checkRetList.GetAt(i);
                            // A null entry ends the loop early. Any txnId already found is still
                            // returned.
                            if (checkRet == null)
                                return txnId;
                            // The memo must be exactly equal, case-sensitive, to item.Memo. Checks
                            // with no memo are skipped.
                            if (checkRet.Memo != null && checkRet.Memo.GetValue() == item.Memo)
                            {
                                txnId = checkRet.TxnID.GetValue();
                                int txnNumber = checkRet.TxnNumber.GetValue();
                                DateTime transactionDate = checkRet.TxnDate.GetValue();
                                // This uses the same field mapping as sendTransactionInQB: the
                                // TxnID goes into ChequeNumber and the transaction number into
                                // ChequeAccountID. Here the item is identified by
                                // EmployeeExpenseItemID instead of a list of ids.
                                String updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"EmployeeExpenseItemID\":\"" + item.EmployeeExpenseItemID + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return txnId;
        }

        /// <summary>
        /// Does the same as FindCheckTransactionInQB for bills. It filters by date, vendor and
        /// account, matches the memo, and posts every match to updateExpense. It returns the last
        /// matching TxnID, or "".
        /// </summary>
        public string FindBillTransactionInQB(Expense item)
        {
            string txnId = "";
            try
            {
                IBillRetList billRetList = null;
                IMsgSetRequest msgSetRequest = getLatestMsgSetRequest(sessionManager);

                msgSetRequest.Attributes.OnError = ENRqOnError.roeContinue;

                // Bill queries put their filters under ORBillQuery.BillFilter instead of
                // ORTxnQuery.TxnFilter. The date, entity and account filters are otherwise the
                // same.
                IBillQuery billQuery = msgSetRequest.AppendBillQueryRq();
                billQuery.metaData.SetValue(ENmetaData.mdNoMetaData);

                billQuery.ORBillQuery.BillFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(item.ExpenseDate);
                billQuery.ORBillQuery.BillFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(item.ExpenseDate);

                billQuery.ORBillQuery.BillFilter.EntityFilter.OREntityFilter.FullNameList.Add(item.VendorName);
                billQuery.ORBillQuery.BillFilter.AccountFilter.ORAccountFilter.FullNameList.Add(item.CCAccountName);

                msgSetRs = sessionManager.DoRequests(msgSetRequest);
                if (msgSetRs == null | msgSetRs.ResponseList == null | msgSetRs.ResponseList.Count <= 0)
                {
                    return txnId;
                }

                if (msgSetRs.ResponseList.Count > 0)
                {
                    IResponse response = msgSetRs.ResponseList.GetAt(0);
                    if (response != null)
                    {
                        if (response.StatusCode != 0)//0 is success
                        {
                            return txnId;
                        }
                    }
                    if (response == null | response.Type == null | response.Detail == null | response.Detail.Type == null)
                        return txnId;
                    if (response.Type.GetValue() == ENResponseType.rtBillQueryRs && response.Detail.Type.GetValue() == ENObjectType.otBillRetList)
                    {

                        billRetList = response.Detail as IBillRetList;
                    }
                    else
                        return txnId;


                    if (billRetList != null)
                    {
                        for (int i = 0; i <= billRetList.Count - 1; i++)
                        {
                            IBillRet billRet = billRetList.GetAt(i);
                            if (billRet == null)
                                return txnId;
                            // The memo match rule and the last-match-wins behaviour are the same
                            // as in the check search.
                            if (billRet.Memo != null && billRet.Memo.GetValue() == item.Memo)
                            {
                                txnId = billRet.TxnID.GetValue();
                                int txnNumber = billRet.TxnNumber.GetValue();
                                DateTime transactionDate = billRet.TxnDate.GetValue();
                                String updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"EmployeeExpenseItemID\":\"" + item.EmployeeExpenseItemID + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return txnId;
        }

        /// <summary>
        /// Does the same as FindCheckTransactionInQB for credit card charges. It uses the same
        /// filters, memo match and updateExpense posting, and returns the last matching TxnID, or
        /// "".
        /// </summary>
        public string FindCCTransactionInQB(Expense item)
        {
            string txnId = "";
            try
            {
                ICreditCardChargeRetList chargeRetList = null;
                IMsgSetRequest msgSetRequest = getLatestMsgSetRequest(sessionManager);

                msgSetRequest.Attributes.OnError = ENRqOnError.roeContinue;

                ICreditCardChargeQuery chargeQuery = msgSetRequest.AppendCreditCardChargeQueryRq();
                chargeQuery.metaData.SetValue(ENmetaData.mdNoMetaData);

                chargeQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(item.ExpenseDate);
                chargeQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(item.ExpenseDate);

                chargeQuery.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(item.VendorName);
                chargeQuery.ORTxnQuery.TxnFilter.AccountFilter.ORAccountFilter.FullNameList.Add(item.CCAccountName);

                msgSetRs = sessionManager.DoRequests(msgSetRequest);
                if (msgSetRs == null | msgSetRs.ResponseList == null | msgSetRs.ResponseList.Count <= 0)
                {
                    return txnId;
                }

                if (msgSetRs.ResponseList.Count > 0)
                {
                    IResponse response = msgSetRs.ResponseList.GetAt(0);
                    if (response != null)
                    {
                        if (response.StatusCode != 0)//0 is success
                        {
                            return txnId;
                        }
                    }
                    if (response == null | response.Type == null | response.Detail == null | response.Detail.Type == null)
                        return txnId;
                    if (response.Type.GetValue() == ENResponseType.rtCreditCardChargeQueryRs && response.Detail.Type.GetValue() == ENObjectType.otCreditCardChargeRetList)
                    {

                        chargeRetList = response.Detail as ICreditCardChargeRetList;
                    }
                    else
                        return txnId;


                    if (chargeRetList != null)
                    {
                        for (int i = 0; i <= chargeRetList.Count - 1; i++)
                        {
                            ICreditCardChargeRet creditCardChargeRet = chargeRetList.GetAt(i);
                            if (creditCardChargeRet == null)
                                return txnId;
                            // A credit card charge counts as a match only when its memo exactly
                            // equals item.Memo. Every match posts an update.
                            if (creditCardChargeRet.Memo != null && creditCardChargeRet.Memo.GetValue() == item.Memo)
                            {
                                txnId = creditCardChargeRet.TxnID.GetValue();
                                int txnNumber = creditCardChargeRet.TxnNumber.GetValue();
                                DateTime transactionDate = creditCardChargeRet.TxnDate.GetValue();
                                String updateJson = "{\"ChequeDate\":\"" + transactionDate + "\",\"ChequeAccountID\":\"" + txnNumber + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + txnId + "\",\"EmployeeExpenseItemID\":\"" + item.EmployeeExpenseItemID + "\"}";
                                updateData(APIUrl.updateExpense, updateJson);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return txnId;
        }
        

        /// <summary>
        /// Compares the company file that the session has open with the stored qbFilePath. If no
        /// path is stored yet, the current file name is saved as the path. If the names differ, the
        /// user is told, the mismatch is reported, the session is ended and the process exits.
        /// </summary>
        private void validateQBPath(QBSessionManager session)
        {
            string companyFileName = session.GetCurrentCompanyFileName();
            // An empty stored path is treated as the first run: the current file is recorded, not
            // checked.
            if (!string.IsNullOrEmpty(qbFilePath))
            {
                // Both names are upper-cased, so paths that differ only in letter case still count
                // as the same file.
                if (companyFileName.ToUpper() != qbFilePath.ToUpper())
                {
                    MessageBox.Show("Your Current Quickbooks file '" + companyFileName + "' does not match with the QB file you are using with AlneRio '" + qbFilePath + "'. " +
                        "Please open the correct Quickbooks file and try again.");
                    SendErrorToEZ("projects", "Quickbooks file path mismatch.");
                    endSession();
                    Environment.Exit(0);
                }
            }
            else
            {

                // The anonymous object is serialized to {"qbFilePath":...,"userId":...}. The
                // property names become the JSON keys.
                var qbFile = new { qbFilePath = companyFileName, userId = userId };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                String jsonString = jSerializer.Serialize(qbFile);
                updateData(APIUrl.saveQbFilePath, jsonString);
            }
        }
        
        /// <summary>
        /// Reads the Release value from the 32-bit registry view under the NDP v4 Full key. If the
        /// key or the value is missing, or the value is below the threshold, it opens a download
        /// page, ends the session and exits.
        /// </summary>
        private void ValidateFramework()
        {
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                object releaseKey = ndpKey?.GetValue("Release");
                // ndpKey?. gives null when the key is missing, so a missing key takes the same
                // path as a low release. The int cast expects the value to be stored as a DWORD.
                if (releaseKey == null || (int)releaseKey < 378389)
                {
                    Process.Start("http://www.microsoft.com/en-in/download/confirmation.aspx?id=30653");
                    endSession();
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Asks the server about this userId through updateData. It is true only when the reply is
        /// exactly the string "1".
        /// </summary>
        private bool emptyDb()
        {
            string emptyDb = updateData(APIUrl.emptyDb, userId);
            if (emptyDb == "1")
                return true;
            else return false;
        }

        /// <summary>
        /// Turns an exception into a message for the user and an error report. Some COM error codes
        /// also end the program. Any other exception is shown and reported, and execution carries
        /// on.
        /// </summary>
        private void logExceptions(Exception ex, string entity)
        {
            COMException comEx = ex as COMException;
            if (comEx != null)
            {
                // For these two COM error codes, a sync status of zero is recorded before the
                // message is shown. The status is only sent while a sync flag is set.
                if (comEx.ErrorCode == -2147220457 || comEx.ErrorCode == -2147220472)
                {
                    // Both flags are set only while initiateSyncDownload is running a branch.
                    // Outside those runs, no status update is sent.
                    if (updateSyncStatus || updateFullSync)
                    {
                        string updateJson = "{\"count\":\"" + 0 + "\",\"entity\":\"x\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, updateJson);
                    }

                    MessageBox.Show("You must have QuickBooks running with the company file open to use this program.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    SendErrorToEZ(entity, "You must have QuickBooks running with the company file open to use this program");
                    // Without Global.fromApplication, the process ends. With it, only this form
                    // closes, and stopFlow tells later steps to stop.
                    if (!Global.fromApplication)
                    {
                        endSession();
                        Environment.Exit(0);
                    }
                    else
                    {
                        // The return stops the code below from running, so this error code never
                        // reaches the generic COM branch below.
                        this.Close();
                        stopFlow = true;
                        return;
                    }
                }
                // This code gets its own message and a status reset. Then an installer link is
                // opened and the process exits.
                if (comEx.ErrorCode ==  -2147221164)
                {
                    MessageBox.Show("Quick Books Foundation Classes file installation required for this process installation will proceed now", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    if (updateSyncStatus || updateFullSync)
                    {
                        string updateJson = "{\"count\":\"" + 0 + "\",\"entity\":\"x\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, updateJson);
                    }
                    Process.Start("https://downloads.example/SyncToolSetup/Install/QBFC13_0Installer.exe");
                    endSession();
                    Environment.Exit(0);
                }
                else
                {
                    // Every other COM error is shown and reported under the "projects" entity,
                    // whatever entity was passed in. Then the session is ended and the process
                    // exits.
                    MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    SendErrorToEZ("projects", ex.Message + "\r\n" + ex.InnerException + "\r\n" + ex.StackTrace);
                    endSession();
                    Environment.Exit(0);
                }
            }
            else 
            { 
                // Exceptions that are not COM errors are reported under the given entity,
                // including the inner exception and stack trace. The method then returns normally.
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SendErrorToEZ(entity, ex.Message + "\r\n" + ex.InnerException + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the connection and begins a session only once. booSessionBegun keeps repeated
        /// calls from opening a second connection.
        /// </summary>
        private void beginSession()
        {
            if (!booSessionBegun)
            {
                // A new session manager is created on each real start. It replaces the instance
                // that endSession closed.
                sessionManager = new QBSessionManager();
                sessionManager.OpenConnection(appId, appName);
                // If BeginSession throws, the connection opened above is closed before the
                // exception is rethrown. booSessionBegun stays false, so a later call can try
                // again.
                try { sessionManager.BeginSession("", ENOpenMode.omDontCare); }
                catch { sessionManager.CloseConnection(); throw; }
                booSessionBegun = true;
            }
        }

        /// <summary>
        /// Ends the session and closes the connection only when one is open. This makes it safe to
        /// call before every Environment.Exit.
        /// </summary>
        private void endSession()
        { 
            if (booSessionBegun)
            { 
                // EndSession has to run before CloseConnection, which is the reverse of the order
                // in beginSession.
                sessionManager.EndSession();
                sessionManager.CloseConnection();
                booSessionBegun = false;
            }
        }

        /// <summary>
        /// Runs a sync or download job chosen by the entity code. For example, "s" syncs every
        /// list, "d" downloads timesheets and then expenses, and the other codes sync smaller
        /// groups. Status flags are set before each group of steps and cleared after it. The form
        /// closes at the end in every case, including an unknown code.
        /// </summary>
        public void initiateSyncDownload(string user, string entity)
        {
            userId = user; 
            syncDownload = entity; 

            // empty is only ever set to true here. A reply other than "1" leaves the earlier value
            // unchanged.
            if (emptyDb())
                empty = true;
            // The full sync uses updateFullSync instead of updateSyncStatus. logExceptions checks
            // both flags.
            if (syncDownload == "s")
            {
                updateFullSync = true;
                strSyncDownload = "Syncing";
                SyncPaymentTerms_Click();
                SyncSalesRep_Click();
                SyncCustomers_Click();
                SyncEmployee_Click();
                SyncVendors_Click();
                SyncClasses_Click();
                SyncAccounts_Click();
                SyncServiceItem_Click();
                SyncSalesTax_Click();
                MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                updateFullSync = false;
            }
            else
            {
                if (syncDownload == "d")
                {
                    strSyncDownload = "Downloading";
                    btnDownTime_Click();
                    // errTimeId and errExpId are reset after each download, so the next run starts
                    // from zero.
                    errTimeId = 0;
                    btnDownloadExpense_Click();
                    errExpId = 0;
                    MessageBox.Show(timeSheetDownLoaded + " timesheet downloaded." + expDownloaded + " expense downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                else if (syncDownload == "de")
                {
                    // Each partial job sets updateSyncStatus before its steps and clears it after
                    // the message. If a step throws, the flag stays set.
                    updateSyncStatus = true;
                    strSyncDownload = "Downloading";
                    btnDownloadExpense_Click();
                    errExpId = 0;
                    MessageBox.Show(expDownloaded + " expense downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "dt")
                {
                    updateSyncStatus = true;
                    strSyncDownload = "Downloading";
                    btnDownTime_Click();
                    errTimeId = 0;
                    MessageBox.Show(timeSheetDownLoaded + " timesheet downloaded.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "e")
                {
                    updateSyncStatus = true;
                    SyncEmployee_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "p")
                {
                    updateSyncStatus = true;
                    SyncSalesRep_Click();
                    SyncPaymentTerms_Click();
                    SyncCustomers_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "v")
                {
                    updateSyncStatus = true;
                    SyncVendors_Click();
                    SyncSalesTax_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "c")
                {
                    updateSyncStatus = true;
                    SyncClasses_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "a")
                {
                    updateSyncStatus = true;
                    SyncAccounts_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "t")
                {
                    // Accounts are synced first with updateFalseAccount set, outside the
                    // updateSyncStatus window. A count of -1 for entity "t" is then posted before
                    // the other lists are synced.
                    updateFalseAccount = true;
                    SyncAccounts_Click();
                    updateFalseAccount = false;
                    // The count is -1 here. logExceptions posts 0 with entity "x" when it records
                    // a failure.
                    string updateJson = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, updateJson);
                    updateSyncStatus = true;
                    SyncServiceItem_Click();
                    SyncPaymentTerms_Click();
                    SyncSalesRep_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
                else if (syncDownload == "ta")
                {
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
                    string updateJson = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, updateJson);
                    updateSyncStatus = true;
                    SyncSalesRep_Click();
                    SyncServiceItem_Click();
                    SyncPaymentTerms_Click();
                    MessageBox.Show("Sync Complete", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateSyncStatus = false;
                }
            }
            // The form closes after every code, including a code that matches no branch. In that
            // case, the only other work done is the emptyDb call.
            this.Close();
            
        }
    }
}

/*
 * Pulls class and account records from the server API and creates each one in QuickBooks through a
 * QBFC session, then reports the new ListID and EditSequence back to the server. When QuickBooks
 * returns status 3100 for an add, the setting in appPriority chooses between overwriting the
 * same-named QuickBooks record with server data and sending that QuickBooks record back to the
 * server. Lookup helpers for vendors, classes, accounts and task items find one record by exact
 * name, trying active records first and then inactive ones, and return its ListID and
 * EditSequence. They share sessionManager, booSessionBegun and the progress labels with the rest
 * of Form1, and they expect the session to be open already.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Interop.QBFC13;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Net.Security;
using System.Net.NetworkInformation;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Get vendor list ID before inserting. It's used record the vendor update, if there is vendor with same name already
        /// </summary>
        /// <param name="item"></param>
        /// <returns>List ID</returns>
        private List<string> getVenListId(JalveDor.Data.vendor item)
        {
            // The result is either empty, when the lookup fails and the error has already been
            // reported, or exactly two entries: ListID at index 0 and EditSequence at index 1.
            // Callers check Count before they read ids[0] and ids[1].
            List<string> ids = new List<string>();
            // Builds a new message set on the shared sessionManager, so the caller must already
            // have begun a QuickBooks session.
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            IVendorQuery vendorQueryRq = requestMsgSet.AppendVendorQueryRq();
            // FromName and ToName get the same value, so the name range covers only that one full
            // name.
            vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
            vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            // The set holds a single query, so its response is always at position 0 of the
            // response list.
            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);
            IResponse response = responseMsgSet.ResponseList.GetAt(0);
            //If not found among active vendors, look among inactive ones
            if (response.StatusCode != 0)
            {
                // The second attempt reuses the same query object and adds only the inactive-only
                // filter. Setting the names again leaves them as they were.
                vendorQueryRq.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
            }
            // Whichever attempt ran last decides the outcome, because response was overwritten by
            // the retry.
            if (response.StatusCode == 0)
            {
                IVendorRetList vendorList = response.Detail as IVendorRetList;
                // Only the first returned vendor is used. With an exact-name range this is the
                // record whose name matches.
                IVendorRet theVendorRet = vendorList.GetAt(0);
                ids.Add(theVendorRet.ListID.GetValue());
                ids.Add(theVendorRet.EditSequence.GetValue());
            }
            else
            {
                // On failure the label shows the error and the status message goes to the server
                // under the "vendors" category. The caller then gets an empty list.
                lblSuccess.Text = "Error in syncing " + item.FullName;
                SendErrorToEZ("vendors", response.StatusMessage);
            }
            return ids;
        }

        /// <summary>
        /// Fetches the classes named by classIds from the server and adds each one to QuickBooks in
        /// turn. Each class ends in one of four ways: its new IDs are stored on the server, the
        /// same-named QuickBooks record is overwritten, that record is sent back to the server, or
        /// an error is reported.
        /// </summary>
        private void ReverseSyncClasses()
        {
            try
            {
                // Company information is loaded first, before any server call or QuickBooks
                // request in this method.
                getHomeCompanyInfo();
                pbSyncProgressBar.Visible = true;
                // The bar runs from 1 to the number of classes, one step per class. For 3 classes,
                // Value starts at 1 and PerformStep moves it to 2 and then 3. The third step stays
                // at Maximum.
                pbSyncProgressBar.Minimum = 1;
                // Set the Value property of the ProgressBar
                // to the current value of the counter.
                pbSyncProgressBar.Value = 1;
                // Increment the counter by one.
                pbSyncProgressBar.Step = 1;
                //Get data from server on reverse sync
                JavaScriptSerializer js = new JavaScriptSerializer();
                // The stored classIds are sent as a JSON body. The server replies with the list of
                // class records to push into QuickBooks.
                string inputJson = js.Serialize(classIds);
                string data = updateData(Data.APIUrl.getClasses, inputJson);
                List<Data.classes> lstItems = js.Deserialize<List<Data.classes>>(data);
                // With an empty list no QuickBooks session is opened and the UI labels are left
                // unchanged.
                if (lstItems.Count > 0)
                {
                    int cnt = lstItems.Count;
                    int cntLoop = 1;
                    lblSyncing.Text = "Syncing " + strClasses + ": ";
                    lblSyncing.Update();
                    pbSyncProgressBar.Maximum = cnt;
                    // The finally block ends the session only while this flag is true, so it is
                    // cleared before beginSession runs.
                    booSessionBegun = false;
                    //Connect to QB
                    beginSession();
                    validateQBPath(sessionManager);
                    IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
                    // roeContinue lets QuickBooks keep processing the remaining requests in the
                    // set when one of them fails.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    //append request for insert
                    IClassAdd classAddRq = requestMsgSet.AppendClassAddRq();
                    IMsgSetResponse responseMsgSet;
                    IResponse response;
                    foreach (Data.classes item in lstItems)
                    {
                        lblSyncNumber.Text = cntLoop + " of " + cnt;
                        lblSyncNumber.Update();
                        classAddRq.IsActive.SetValue(item.Status);
                        classAddRq.Name.SetValue(item.ClassName);
                        // Sends the add for the current class. Every outcome below reads the
                        // first, and only, response.
                        responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                        response = responseMsgSet.ResponseList.GetAt(0);
                        // The cast happens before the status check. It is only dereferenced in the
                        // success branch, where the detail is the added class.
                        IClassRet theClassRet = (IClassRet)response.Detail;
                        if (response.StatusCode == 0)
                        {
                            // Tells the server which QuickBooks ListID and EditSequence now belong
                            // to this class row, so later syncs can refer to the QuickBooks
                            // record.
                            string inputJsonClass = "{\"ClassRowID\":\"" + item.ClassRowID + "\",\"QBListID\":\"" + theClassRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + theClassRet.EditSequence.GetValue() + "\"}";
                            updateData(Data.APIUrl.updateClassQBListID, inputJsonClass);
                            lblSuccess.Text = item.FullName + " synced successfully";
                        }
                        else if (response.StatusCode == 3100)
                        {
                            // Success text is shown up front. Any failing path inside the switch
                            // overwrites it with an error message.
                            lblSuccess.Text = item.FullName + " synced successfully";
                            // appPriority "0" pushes the server's data over the same-named
                            // QuickBooks class. "1" pulls the QuickBooks class back to the server.
                            // Any other value is reported as an error.
                            switch (appPriority)
                            {
                                case "0":
                                    //forcefully override the data
                                    List<string> ids = new List<string>();
                                    // Without a stored QBListID, the existing class is looked up
                                    // by name to get its ListID and current EditSequence.
                                    // Otherwise the pair saved on the server row is used.
                                    if (string.IsNullOrEmpty(item.QBListID))
                                    {
                                        ids = getClassListId(item);
                                    }
                                    else
                                    {
                                        ids.Add(item.QBListID);
                                        ids.Add(item.QBEditSequence);
                                    }
                                    // An empty list means the lookup failed and has already
                                    // reported the error, so no modify request is sent.
                                    if (ids.Count > 0)
                                    {
                                        // A separate message set holds the ClassMod, so the
                                        // ClassAdd in requestMsgSet is not sent again.
                                        IMsgSetRequest requestMsgSetOverride = getLatestMsgSetRequest(sessionManager);
                                        IClassMod classModRqOverride = requestMsgSetOverride.AppendClassModRq();
                                        //Set field values for ClassMod
                                        classModRqOverride.IsActive.SetValue(item.Status);
                                        classModRqOverride.Name.SetValue(item.ClassName);
                                        //Set field value for ListID: REQUIRED
                                        classModRqOverride.ListID.SetValue(ids[0]);
                                        //Set field value for EditSequence: REQUIRED
                                        classModRqOverride.EditSequence.SetValue(ids[1]);
                                        // ClassMod needs both the ListID and the EditSequence of
                                        // the record being changed. They come from ids[0] and
                                        // ids[1].
                                        responseMsgSet = sessionManager.DoRequests(requestMsgSetOverride);
                                        response = responseMsgSet.ResponseList.GetAt(0);
                                        if (response.StatusCode == 0)
                                        {
                                            // ListID stays as in ids[0]. The EditSequence comes
                                            // from the modify response, because QuickBooks issues
                                            // a new one after each change and the server must hold
                                            // that latest value.
                                            string inputJsonClass = "{\"ClassRowID\":\"" + item.ClassRowID + "\"" +
                                                ",\"QBListID\":\"" + ids[0] + "\",\"QBEditSequence\":\"" + ((IClassRet)response.Detail).EditSequence.GetValue() + "\"}";
                                            updateData(Data.APIUrl.updateClassQBListID, inputJsonClass);
                                        }
                                        else
                                        {
                                            lblSuccess.Text = "Error in syncing " + item.FullName;
                                            // Reported under the "classes" category, the same one
                                            // used by every other class failure in this method.
                                            SendErrorToEZ("classes", response.StatusMessage);
                                        }
                                    }
                                    break;
                                case "1":
                                    // Policy "1": look up the existing QuickBooks class by exact
                                    // full name so it can be sent to the server instead of being
                                    // changed.
                                    IMsgSetRequest requestMsgSetQuery = getLatestMsgSetRequest(sessionManager);
                                    IClassQuery classQueryRq = requestMsgSetQuery.AppendClassQueryRq();
                                    // add datafilters
                                    classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                                    classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
                                    responseMsgSet = sessionManager.DoRequests(requestMsgSetQuery);
                                    response = responseMsgSet.ResponseList.GetAt(0);
                                    //If not found among active classes, look among inactive ones
                                    if (response.StatusCode != 0)
                                    {
                                        // Retried among inactive classes only, with the same
                                        // message set and query object.
                                        classQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                        classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                                        classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
                                        responseMsgSet = sessionManager.DoRequests(requestMsgSetQuery);
                                        response = responseMsgSet.ResponseList.GetAt(0);
                                    }
                                    if (response.StatusCode == 0)
                                    {
                                        IClassRetList classRetList = response.Detail as IClassRetList;
                                        IClassRet theClassRetOlditem = classRetList.GetAt(0);
                                        // The first matching QuickBooks class is handed to
                                        // SendClassToEZ. The QuickBooks record is not modified on
                                        // this path.
                                        SendClassToEZ(theClassRetOlditem);
                                    }
                                    else
                                    {
                                        lblSuccess.Text = "Error in syncing " + item.FullName;
                                        SendErrorToEZ("classes", response.StatusMessage);
                                    }
                                    break;
                                default:
                                    // An unrecognised appPriority value is treated as a failed
                                    // sync and reports the add's status message.
                                    lblSuccess.Text = "Error in syncing " + item.FullName;
                                    SendErrorToEZ("classes", response.StatusMessage);
                                    break;
                            }
                        }
                        else
                        {
                            // Any other nonzero status from the add is reported as a failure for
                            // this class, and the loop moves on to the next one.
                            lblSuccess.Text = "Error in syncing " + item.FullName;
                            SendErrorToEZ("classes", response.StatusMessage);
                        }
                        // Update repaints the label at once, because the loop runs without
                        // returning to the message loop.
                        lblSuccess.Update();
                        pbSyncProgressBar.PerformStep();
                        cntLoop++;
                    }
                    // After every class is processed the progress bar is hidden and all three
                    // labels are cleared.
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    lblSyncing.Update();
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the whole batch. Classes not yet processed are skipped, the
                // exception is logged under "classes", and finally still closes the session.
                logExceptions(exc, "classes");
            }
            finally
            {
                // Ends the session and closes the connection only if one was begun, then clears
                // the flag so a later sync starts cleanly.
                if (booSessionBegun)
                {
                    //session end
                    sessionManager.EndSession();
                    //CLOSE CONNECTION
                    sessionManager.CloseConnection();
                    booSessionBegun = false;
                }
            }
        }
        /// <summary>
        /// It calls if class ListID is null and inserting is in progress
        /// This function get the class ListID before inserting.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>List ID</returns>
        private List<string> getClassListId(JalveDor.Data.classes item)
        {
            // Same contract as the vendor lookup: an empty list on failure, otherwise ListID then
            // EditSequence of the first class whose full name matches.
            List<string> ids = new List<string>();
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            IClassQuery classQueryRq = requestMsgSet.AppendClassQueryRq();
            // The range from FullName to FullName limits the query to that one class name.
            classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
            classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);
            IResponse response = responseMsgSet.ResponseList.GetAt(0);
            //If not found among active classes, look among inactive ones
            if (response.StatusCode != 0)
            {
                // If the active search fails, the same query runs again with the inactive-only
                // filter. Names are unchanged.
                classQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
            }
            if (response.StatusCode == 0)
            {
                IClassRetList classList = response.Detail as IClassRetList;
                // The first element of the returned class list supplies both values.
                IClassRet theClassRet = classList.GetAt(0);
                ids.Add(theClassRet.ListID.GetValue());
                ids.Add(theClassRet.EditSequence.GetValue());
            }
            else
            {
                lblSuccess.Text = "Error in syncing " + item.FullName;
                // Errors go to the label and to the server under "classes", and the caller
                // receives the empty list.
                SendErrorToEZ("classes", response.StatusMessage);
            }
            return ids;
        }

        /// <summary>
        /// Fetches the accounts named by accIds from the server and adds each one to QuickBooks.
        /// The outcomes match the class sync, but the request also carries opening balance, account
        /// type, description and number when they are present.
        /// </summary>
        private void ReverseSyncAccounts()
        {
            try
            {
                // Same setup as the class sync: company info first, then a progress bar from 1 to
                // the item count with step 1.
                getHomeCompanyInfo();
                pbSyncProgressBar.Visible = true;
                pbSyncProgressBar.Minimum = 1;
                // Set the Value property of the ProgressBar
                // to the current value of the counter.
                pbSyncProgressBar.Value = 1;
                // Increment the counter by one.
                pbSyncProgressBar.Step = 1;
                //Get data from server on reverse sync
                JavaScriptSerializer js = new JavaScriptSerializer();
                string inputJson = js.Serialize(accIds);
                string data = updateData(Data.APIUrl.getAccount, inputJson);
                // The server reply is deserialized into account records. An empty list skips the
                // session and the UI changes entirely.
                List<Data.account> lstItems = js.Deserialize<List<Data.account>>(data);

                if (lstItems.Count > 0)
                {
                    int cnt = lstItems.Count;
                    int cntLoop = 1;
                    lblSyncing.Text = "Syncing " + strAccounts + ": ";
                    lblSyncing.Update();
                    pbSyncProgressBar.Maximum = cnt;
                    // Cleared so that finally closes the session only if beginSession opens one in
                    // this call.
                    booSessionBegun = false;
                    //Connect to QB
                    beginSession();
                    validateQBPath(sessionManager);
                    IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    //append request for insert
                    IAccountAdd accountRq = null;
                    IMsgSetResponse responseMsgSet;
                    IResponse response;
                    foreach (Data.account item in lstItems)
                    {
                        // Clearing the set and appending a new AccountAdd each time means optional
                        // fields set for one account, such as OpenBalance or AccountType, never
                        // carry over to the next.
                        requestMsgSet.ClearRequests();
                        accountRq = requestMsgSet.AppendAccountAddRq();
                        lblSyncNumber.Text = cntLoop + " of " + cnt;
                        lblSyncNumber.Update();
                        accountRq.IsActive.SetValue(item.Status);
                        accountRq.Name.SetValue(item.AccountName);
                        // The opening balance is set only when the server sends one, converted to
                        // double for QBFC.
                        if (item.AccountBalance.HasValue)
                            accountRq.OpenBalance.SetValue(Convert.ToDouble(item.AccountBalance.Value));
                        // AssetType is compared in lower case against fixed names.
                        // "OtherCurrentAsset" becomes "othercurrentasset" and maps to
                        // atOtherCurrentAsset. Any value matching none of them leaves AccountType
                        // unset on the request.
                        if (!string.IsNullOrEmpty(item.AssetType))
                        {
                            if (item.AssetType.ToLower() == "income")
                                accountRq.AccountType.SetValue(ENAccountType.atIncome);
                            if (item.AssetType.ToLower() == "expense")
                                accountRq.AccountType.SetValue(ENAccountType.atExpense);
                            if (item.AssetType.ToLower() == "fixedasset")
                                accountRq.AccountType.SetValue(ENAccountType.atFixedAsset);
                            if (item.AssetType.ToLower() == "bank")
                                accountRq.AccountType.SetValue(ENAccountType.atBank);
                            if (item.AssetType.ToLower() == "creditcard")
                                accountRq.AccountType.SetValue(ENAccountType.atCreditCard);
                            if (item.AssetType.ToLower() == "equity")
                                accountRq.AccountType.SetValue(ENAccountType.atEquity);
                            if (item.AssetType.ToLower() == "accountsreceivable")
                                accountRq.AccountType.SetValue(ENAccountType.atAccountsReceivable);
                            if (item.AssetType.ToLower() == "othercurrentasset")
                                accountRq.AccountType.SetValue(ENAccountType.atOtherCurrentAsset);
                            if (item.AssetType.ToLower() == "otherasset")
                                accountRq.AccountType.SetValue(ENAccountType.atOtherAsset);
                            if (item.AssetType.ToLower() == "accountspayable")
                                accountRq.AccountType.SetValue(ENAccountType.atAccountsPayable);
                            if (item.AssetType.ToLower() == "othercurrentliability")
                                accountRq.AccountType.SetValue(ENAccountType.atOtherCurrentLiability);
                            if (item.AssetType.ToLower() == "longtermliability")
                                accountRq.AccountType.SetValue(ENAccountType.atLongTermLiability);
                            if (item.AssetType.ToLower() == "costofgoodssold")
                                accountRq.AccountType.SetValue(ENAccountType.atCostOfGoodsSold);
                            if (item.AssetType.ToLower() == "otherincome")
                                accountRq.AccountType.SetValue(ENAccountType.atOtherIncome);
                            // This name keeps its hyphen, so "Non-Posting" matches but
                            // "NonPosting" does not.
                            if (item.AssetType.ToLower() == "non-posting")
                                accountRq.AccountType.SetValue(ENAccountType.atNonPosting);
                            if (item.AssetType.ToLower() == "otherexpense")
                                accountRq.AccountType.SetValue(ENAccountType.atOtherExpense);
                        }
                        // Description and account number are sent only when non-empty. Otherwise
                        // QuickBooks receives no value for them.
                        if (!string.IsNullOrEmpty(item.Description))
                            accountRq.Desc.SetValue(item.Description);
                        if (!string.IsNullOrEmpty(item.AccountNumber))
                            accountRq.AccountNumber.SetValue(item.AccountNumber);
                        // Sends the single AccountAdd and reads its only response.
                        responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                        response = responseMsgSet.ResponseList.GetAt(0);
                        IAccountRet theAccountRet = (IAccountRet)response.Detail;

                        if (response.StatusCode == 0)
                        {
                            // Stores the new QuickBooks ListID and EditSequence on the server's
                            // account row, keyed by AccountID.
                            string inputJsonaccount = "{\"AccountID\":\"" + item.AccountID + "\",\"QBListID\":\"" + theAccountRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + theAccountRet.EditSequence.GetValue() + "\"}";
                            updateData(Data.APIUrl.updateAccountQBListID, inputJsonaccount);
                            lblSuccess.Text = item.AccountFullName + " synced successfully";
                        }
                        else if (response.StatusCode == 3100)
                        {
                            lblSuccess.Text = item.AccountFullName + " synced successfully";
                            // Same policy as for classes: "0" overwrites QuickBooks with server
                            // data, "1" sends the QuickBooks account to the server, and anything
                            // else is reported as an error.
                            switch (appPriority)
                            {
                                case "0":
                                    // ids ends up either empty, after a failed lookup, or holding
                                    // ListID and EditSequence, taken from the lookup or from the
                                    // values stored on the server row.
                                    List<string> ids = new List<string>();
                                    if (string.IsNullOrEmpty(item.QBListID))
                                    {
                                        ids = getAccountListId(item);
                                    }
                                    else
                                    {
                                        ids.Add(item.QBListID);
                                        ids.Add(item.QBEditSequence);
                                    }
                                    if (ids.Count > 0)
                                    {
                                        // A new message set carries only the AccountMod, leaving
                                        // the earlier add request out of it.
                                        IMsgSetRequest myMsgSetOverride = getLatestMsgSetRequest(sessionManager);
                                        IAccountMod accountRqOverride = myMsgSetOverride.AppendAccountModRq();
                                        accountRqOverride.IsActive.SetValue(item.Status);
                                        accountRqOverride.Name.SetValue(item.AccountName);
                                        accountRqOverride.ListID.SetValue(ids[0]);
                                        accountRqOverride.EditSequence.SetValue(ids[1]);
                                        // The modify request repeats the add's optional fields, so
                                        // balance, type, description and number follow the same
                                        // presence rules.
                                        if (item.AccountBalance.HasValue)
                                            accountRqOverride.OpenBalance.SetValue(Convert.ToDouble(item.AccountBalance.Value));
                                        // Same lower-case name mapping as the add request. An
                                        // unknown type leaves AccountType unchanged in QuickBooks.
                                        if (!string.IsNullOrEmpty(item.AssetType))
                                        {
                                            if (item.AssetType.ToLower() == "income")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atIncome);
                                            if (item.AssetType.ToLower() == "expense")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atExpense);
                                            if (item.AssetType.ToLower() == "fixedasset")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atFixedAsset);
                                            if (item.AssetType.ToLower() == "bank")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atBank);
                                            if (item.AssetType.ToLower() == "creditcard")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atCreditCard);
                                            if (item.AssetType.ToLower() == "equity")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atEquity);
                                            if (item.AssetType.ToLower() == "accountsreceivable")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atAccountsReceivable);
                                            if (item.AssetType.ToLower() == "othercurrentasset")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atOtherCurrentAsset);
                                            if (item.AssetType.ToLower() == "otherasset")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atOtherAsset);
                                            if (item.AssetType.ToLower() == "accountspayable")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atAccountsPayable);
                                            if (item.AssetType.ToLower() == "othercurrentliability")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atOtherCurrentLiability);
                                            if (item.AssetType.ToLower() == "longtermliability")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atLongTermLiability);
                                            if (item.AssetType.ToLower() == "costofgoodssold")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atCostOfGoodsSold);
                                            if (item.AssetType.ToLower() == "otherincome")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atOtherIncome);
                                            if (item.AssetType.ToLower() == "non-posting")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atNonPosting);
                                            if (item.AssetType.ToLower() == "otherexpense")
                                                accountRqOverride.AccountType.SetValue(ENAccountType.atOtherExpense);
                                        }
                                        if (!string.IsNullOrEmpty(item.Description))
                                            accountRqOverride.Desc.SetValue(item.Description);
                                        if (!string.IsNullOrEmpty(item.AccountNumber))
                                            accountRqOverride.AccountNumber.SetValue(item.AccountNumber);
                                        // Sends the modify. Success returns the changed account
                                        // with its new EditSequence.
                                        responseMsgSet = sessionManager.DoRequests(myMsgSetOverride);
                                        response = responseMsgSet.ResponseList.GetAt(0);
                                        if (response.StatusCode == 0)
                                        {
                                            // The server row keeps ids[0] as its ListID and takes
                                            // the EditSequence from the modify response, so the
                                            // next modify uses the current value.
                                            string inputJsonaccount = "{\"AccountID\":\"" + item.AccountID + "\"" +
                                            ",\"QBListID\":\"" + ids[0] + "\",\"QBEditSequence\":\"" + ((IAccountRet)response.Detail).EditSequence.GetValue() + "\"}";
                                            updateData(Data.APIUrl.updateAccountQBListID, inputJsonaccount);
                                        }
                                        else
                                        {
                                            lblSuccess.Text = "Error in syncing " + item.AccountFullName;
                                            SendErrorToEZ("accounts", response.StatusMessage);
                                        }
                                    }
                                    break;
                                case "1":
                                    // Policy "1" searches by AccountFullName, as getAccountListId
                                    // does, rather than by AccountName.
                                    IMsgSetRequest requestMsgSetQuery = getLatestMsgSetRequest(sessionManager);
                                    IAccountQuery accountQueryRq = requestMsgSetQuery.AppendAccountQueryRq();
                                    // add datafilters
                                    accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.AccountFullName);
                                    accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.AccountFullName);
                                    responseMsgSet = sessionManager.DoRequests(requestMsgSetQuery);
                                    response = responseMsgSet.ResponseList.GetAt(0);
                                    //If not found among active accounts, look among inactive ones
                                    if (response.StatusCode != 0)
                                    {
                                        // Retried among inactive accounts when the active search
                                        // does not succeed.
                                        accountQueryRq.ORAccountListQuery.AccountListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                        accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.AccountFullName);
                                        accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.AccountFullName);
                                        responseMsgSet = sessionManager.DoRequests(requestMsgSetQuery);
                                        response = responseMsgSet.ResponseList.GetAt(0);
                                    }
                                    if (response.StatusCode == 0)
                                    {
                                        IAccountRetList accountRetList = response.Detail as IAccountRetList;
                                        IAccountRet theAccountRetOlditem = accountRetList.GetAt(0);
                                        // The first matching QuickBooks account goes to
                                        // SendAccountToEZ. QuickBooks itself is left untouched.
                                        SendAccountToEZ(theAccountRetOlditem);
                                    }
                                    else
                                    {
                                        lblSuccess.Text = "Error in syncing " + item.AccountFullName;
                                        SendErrorToEZ("accounts", response.StatusMessage);
                                    }
                                    break;
                                default:
                                    lblSuccess.Text = "Error in syncing " + item.AccountFullName;
                                    SendErrorToEZ("accounts", response.StatusMessage);
                                    break;
                            }
                        }
                        else
                        {
                            // Any other nonzero add status is reported for this account before the
                            // loop moves on.
                            lblSuccess.Text = "Error in syncing " + item.AccountFullName;
                            SendErrorToEZ("accounts", response.StatusMessage);
                        }
                        // Each account advances the label and the progress bar whatever its
                        // outcome.
                        lblSuccess.Update();
                        pbSyncProgressBar.PerformStep();
                        cntLoop++;
                    }
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    lblSyncing.Update();
                }
            }
            catch (Exception ex)
            {
                // Unlike the class sync, an exception here is sent to the server as an "accounts"
                // error instead of being passed to logExceptions. Remaining accounts are skipped.
                SendErrorToEZ("accounts", ex.Message);
            }
            finally
            {
                // Ends the session and connection only when one was begun, and resets the flag.
                if (booSessionBegun)
                {
                    //session end
                    sessionManager.EndSession();
                    //CLOSE CONNECTION
                    sessionManager.CloseConnection();
                    booSessionBegun = false;
                }
            }
        }
        /// <summary>
        /// It calls if account ListID is null and inserting is in progress
        /// This function get the account ListID before inserting.
        /// </summary>
        /// <param name="item">account to get listid</param>
        /// <returns>List ID</returns>
        private List<string> getAccountListId(JalveDor.Data.account item)
        {
            // Returns an empty list on failure, otherwise ListID and EditSequence of the first
            // account matching AccountFullName.
            List<string> ids = new List<string>();
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            IAccountQuery accountQueryRq = requestMsgSet.AppendAccountQueryRq();
            // The lookup uses the account's full name at both ends of the range, so only that
            // exact name matches.
            accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.AccountFullName);
            accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.AccountFullName);
            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);
            IResponse response = responseMsgSet.ResponseList.GetAt(0);
            //If not found among active accounts, look among inactive ones
            if (response.StatusCode != 0)
            {
                // The inactive-only retry reuses the query and the message set from the first
                // attempt.
                accountQueryRq.ORAccountListQuery.AccountListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.AccountFullName);
                accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.AccountFullName);
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
            }
            if (response.StatusCode == 0)
            {
                IAccountRetList accountList = response.Detail as IAccountRetList;
                IAccountRet theAccountRet = accountList.GetAt(0);
                ids.Add(theAccountRet.ListID.GetValue());
                ids.Add(theAccountRet.EditSequence.GetValue());
            }
            else
            {
                lblSuccess.Text = "Error in syncing " + item.AccountFullName;
                // Failure is reported under "accounts", and the empty list tells the caller to
                // skip the modify.
                SendErrorToEZ("accounts", response.StatusMessage);
            }
            return ids;
        }

        /// <summary>
        /// It calls if item ListID is null and inserting is in progress
        /// This function get the item ListID before inserting, from the list that the item's TaskType names.
        /// </summary>
        /// <param name="item">item to get listid</param>
        /// <returns>List ID</returns>
        private List<string> getTaskListId(JalveDor.Data.task item)
        {
            // Exactly one of the three query variables below is assigned, chosen by TaskType.
            // Later steps use whichever is non-null to pick the filter and the result type.
            List<string> ids = new List<string>();
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            IItemNonInventoryQuery nonitemQuery = null;
            IItemOtherChargeQuery otheritemQuery = null;
            IItemServiceQuery itemQuery = null;
            // TaskType 3 queries non-inventory items and 4 queries other-charge items. Every other
            // value, for example 1, queries service items.
            if (item.TaskType == 3)
            {
                nonitemQuery = requestMsgSet.AppendItemNonInventoryQueryRq();
                // As in the other lookups, an equal From and To name limits the query to the
                // task's full name.
                nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            }
            else if (item.TaskType == 4)
            {
                otheritemQuery = requestMsgSet.AppendItemOtherChargeQueryRq();
                otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            }
            else
            {
                itemQuery = requestMsgSet.AppendItemServiceQueryRq();
                itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            }
            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);
            IResponse response = responseMsgSet.ResponseList.GetAt(0);
            //If not found among active items, look among inactive ones
            if (response.StatusCode != 0)
            {
                // Only the query that was created gets the inactive-only filter. Its name range
                // stays as set for the first attempt.
                if (nonitemQuery != null)
                    nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                if (otheritemQuery != null)
                    otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                if (itemQuery != null)
                    itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
            }
            // The non-null query tells which return-list type response.Detail holds. Only one of
            // the three blocks below runs, so ids gets exactly two entries.
            if (response.StatusCode == 0)
            {
                if (nonitemQuery != null)
                {
                    // Casts to the non-inventory return list that matches the query type sent for
                    // TaskType 3, and takes its first item.
                    IItemNonInventoryRet theItemRet = (response.Detail as IItemNonInventoryRetList).GetAt(0);
                    ids.Add(theItemRet.ListID.GetValue());
                    ids.Add(theItemRet.EditSequence.GetValue());
                }
                if (otheritemQuery != null)
                {
                    // Matching cast for the other-charge query used when TaskType is 4.
                    IItemOtherChargeRet theItemRet = (response.Detail as IItemOtherChargeRetList).GetAt(0);
                    ids.Add(theItemRet.ListID.GetValue());
                    ids.Add(theItemRet.EditSequence.GetValue());
                }
                if (itemQuery != null)
                {
                    // Service-item cast for every remaining TaskType.
                    IItemServiceRet theItemRet = (response.Detail as IItemServiceRetList).GetAt(0);
                    ids.Add(theItemRet.ListID.GetValue());
                    ids.Add(theItemRet.EditSequence.GetValue());
                }
            }
            else
            {
                lblSuccess.Text = "Error in syncing " + item.FullName;
                // Lookup failures are reported under the "tasks" category, and the caller receives
                // an empty list.
                SendErrorToEZ("tasks", response.StatusMessage);
            }
            return ids;
        }
    }
}

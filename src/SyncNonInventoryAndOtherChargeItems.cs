/*
 * Pulls non-inventory and other-charge items from QuickBooks through QBFC and passes each one to
 * SendNonItemToEZ or SendOtherChargeToEZ, showing progress on the form. Both methods take the same
 * path. They open a session and run one date-filtered query to count the items changed since
 * objHome["TaskLastSyncDate"], then report that count. They then rerun the same request in
 * name-ordered pages and send each counted item. They share form state such as requestSet,
 * sessionManager, taskIds, endTaskSession and noServiceItems, and the count query must be built
 * first because the paged queries reuse its filters.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using JalveDor;
using Interop.QBFC13;
using System.Deployment.Application;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Syncs non-inventory items in two passes over one query: a count pass, then a paged send
        /// pass. Any exception is handed to logExceptions under "tasks", and the labels and bar are
        /// then left as they were.
        /// </summary>
        private void syncNonInventoryItems()
        {
            pbSyncProgressBar.Update();
            pbSyncProgressBar.Visible = true;
            lblSyncing.Text = "Syncing: ";
            lblSyncing.Update();
            // The bar starts at 1 and advances one step per item handled; its Maximum is set to
            // the count only once paging begins.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int noOfItems = 0;
            int count = 1;
            bool moreItems = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                // roeContinue asks QuickBooks to keep processing the request set after an error
                // instead of stopping it.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemNonInventoryQuery ItemQueryRq = requestSet.AppendItemNonInventoryQueryRq();
                //Count records to sync
                if (objHome["TaskLastSyncDate"] == null || empty)
                { //First time sync

                    // First sync takes active items only, modified between 1 January 1990 and now.
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 1), true);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                { //User has performed a sync at some point
                    // Later syncs also include inactive items, so items made inactive since the
                    // last sync are still picked up; the window runs from the stored last sync
                    // date to now.
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue(Convert.ToDateTime(objHome["TaskLastSyncDate"]), true);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }

                if (log)
                    updateData(Data.APIUrl.logErrorFile, "NonInventory:Filters added for user:" + userId);
                //Send request to quickbooks
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                // Only one request is appended, so its response is at index 0; the as-cast leaves
                // retList null when Detail is not a non-inventory list.
                IResponse response = responseSet.ResponseList.GetAt(0);
                IItemNonInventoryRetList retList = response.Detail as IItemNonInventoryRetList;
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "NonInventory:got response for user:" + userId);
                if (response.StatusCode == 0 && response != null && retList.Count > 0)
                {
                    for (int i = 0; i < retList.Count; i++)
                    {
                        IItemNonInventoryRet ret = retList.GetAt(i);
                        // Counts an item when the last sync time minus its TimeModified is
                        // negative, that is, when it changed after the last sync. For example, a
                        // last sync at 10:00 and a change at 10:05 give -300 seconds, so the item
                        // is counted. When empty is true, every returned item counts.
                        if (Convert.ToDateTime(objHome["TaskLastSyncDate"]).Subtract(ret.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            noOfItems++;
                        }
                    }
                }

                // With nothing to send, this clears the labels, increments noServiceItems, sets
                // endTaskSession and returns before any paging request is sent.
                if (noOfItems == 0)
                {
                    noServiceItems++;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    pbSyncProgressBar.Visible = false;
                    endTaskSession = true;
                    return;
                }
                if (updateSyncStatus)
                {
                    // The body is built by concatenation: with noOfItems 12 it reads
                    // {"count":"12","entity":"t","userId":"…"}, and the second message differs
                    // only in its entity value.
                    var msg1 = "{\"count\":\"" + noOfItems + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, msg1);
                }
                if (updateFullSync)
                {
                    var msg2 = "{\"count\":\"" + noOfItems + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, msg2);
                }
                // Paging reuses the same request, so the modified-date and active-status filters
                // above still apply; MaxReturned caps each page at maxRecords and the name range
                // starts at "!".
                string fromName = "!";
                ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(maxRecords);
                ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                retList = response.Detail as IItemNonInventoryRetList;
                int retListIndex = 0;
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "NonInventory:send for user:" + userId);
                // Continues while the latest page came back with status 0 and at least one record,
                // and the page before it was full.
                while ((response.StatusCode == 0 && response != null && retList.Count > 0) && moreItems == true)
                {

                    // A page shorter than maxRecords is the last one: with maxRecords 100 and 37
                    // records returned, this page is processed and the loop then stops.
                    if (retList.Count < maxRecords)
                        moreItems = false;
                    pbSyncProgressBar.Maximum = noOfItems;
                    if (retList.Count != 0)
                    {
                        // retListIndex is 0 for the first page and 1 afterwards, because each
                        // later page starts at an inclusive FromName and so begins with the last
                        // item of the previous page.
                        for (int i = retListIndex; i <= retList.Count - 1; i++)
                        {
                            IItemNonInventoryRet ret = retList.GetAt(i);
                            // Same changed-since-last-sync test as the count pass, so count keeps
                            // pace with noOfItems in the label.
                            if (Convert.ToDateTime(objHome["TaskLastSyncDate"]).Subtract(ret.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {
                                lblSyncing.Text = "Syncing Non Inventory Items: (" + count + " of " + noOfItems + ")";
                                lblSyncing.Update();
                                int retry = 0;
                                string id;
                                // Sends at most twice. If the first send returns -2, the parent is
                                // synced by its full name (when there is one) and the item is sent
                                // again; any other result, or a second -2, ends the loop.
                                while (true)
                                {
                                    id = SendNonItemToEZ(ret, 3);

                                    if (Convert.ToInt32(id) == -2 && retry == 0)
                                    {
                                        if (ret.ParentRef != null)
                                            syncParentNonItem(ret.ParentRef.FullName.GetValue());
                                        retry++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // Only a positive id counts as success and is added to taskIds;
                                // the bar and count still advance on failure.
                                if (Convert.ToInt32(id) > 0)
                                {
                                    retry = 0;
                                    lblSuccess.Text = ret.Name.GetValue() + " synced successfully";
                                    taskIds.Add(Convert.ToInt32(id));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + ret.Name.GetValue();
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                count++;
                            }

                        }
                        // The last record's FullName becomes the start of the next name range, so
                        // the next page opens with that record.
                        fromName = retList.GetAt(retList.Count - 1).FullName.GetValue();
                    }
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    retList = response.Detail as IItemNonInventoryRetList;
                    retListIndex = 1;
                    // A failed page is reported through SendErrorToEZ with QuickBooks' status
                    // message, and its non-zero status then ends the while loop.
                    if (response == null || response.StatusCode != 0)
                    {
                        SendErrorToEZ("tasks", response.StatusMessage);
                    }
                }
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
                // Unlike the no-items path, a completed send pass leaves endTaskSession false.
                endTaskSession = false;
            }
            catch (Exception e)
            {

                logExceptions(e, "tasks");
            }
        }

        /// <summary>
        /// Same two-pass sync for other-charge items; it passes 4 as the second argument and has no
        /// parent retry.
        /// </summary>
        private void syncOtherChargeItems()
        {
            pbSyncProgressBar.Update();
            pbSyncProgressBar.Visible = true;
            lblSyncing.Text = "Syncing: ";
            lblSyncing.Update();
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int noOfItems = 0;
            int count = 1;
            bool moreItems = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemOtherChargeQuery ItemQueryRq = requestSet.AppendItemOtherChargeQueryRq();
                //Count records to sync
                if (objHome["TaskLastSyncDate"] == null || empty)
                { //First time sync

                    // First sync: active items only, modified from 1 January 1990 until now.
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 1), true);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                { //User has performed a sync at some point
                    // Later syncs include inactive items too, limited to changes since the stored
                    // last sync date.
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue(Convert.ToDateTime(objHome["TaskLastSyncDate"]), true);
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }

                if (log)
                    updateData(Data.APIUrl.logErrorFile, "OtherCharge:Filters added for user:" + userId);
                //Send request to quickbooks
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse response = responseSet.ResponseList.GetAt(0);
                // As above, the single request's response is at index 0, and the cast gives null
                // for any other detail type.
                IItemOtherChargeRetList retList = response.Detail as IItemOtherChargeRetList;
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "OtherCharge:got response for user:" + userId);
                if (response.StatusCode == 0 && response != null && retList.Count > 0)
                {
                    for (int i = 0; i < retList.Count; i++)
                    {
                        IItemOtherChargeRet ret = retList.GetAt(i);
                        // Counted when modified after the last sync, or always when empty is true;
                        // this count drives the bar maximum and the "of" figure.
                        if (Convert.ToDateTime(objHome["TaskLastSyncDate"]).Subtract(ret.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            noOfItems++;
                        }
                    }
                }

                // No changed items: resets the display, increments noServiceItems, sets
                // endTaskSession and skips the paged requests.
                if (noOfItems == 0)
                {
                    noServiceItems++;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    pbSyncProgressBar.Visible = false;
                    endTaskSession = true;
                    return;
                }
                if (updateSyncStatus)
                {
                    var msg1 = "{\"count\":\"" + noOfItems + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, msg1);
                }
                if (updateFullSync)
                {
                    var msg2 = "{\"count\":\"" + noOfItems + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, msg2);
                }
                string fromName = "!";
                // The count request is reused with a page size and a name range from "!", keeping
                // its date and status filters.
                ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(maxRecords);
                ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                retList = response.Detail as IItemOtherChargeRetList;
                int retListIndex = 0;
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "OtherCharge:send for user:" + userId);
                while ((response.StatusCode == 0 && response != null && retList.Count > 0) && moreItems == true)
                {

                    // A short page means no further pages, though it is still processed.
                    if (retList.Count < maxRecords)
                        moreItems = false;
                    pbSyncProgressBar.Maximum = noOfItems;
                    if (retList.Count != 0)
                    {
                        // From the second page on, index 0 repeats the previous page's last record
                        // and is skipped.
                        for (int i = retListIndex; i <= retList.Count - 1; i++)
                        {
                            IItemOtherChargeRet ret = retList.GetAt(i);
                            if (Convert.ToDateTime(objHome["TaskLastSyncDate"]).Subtract(ret.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {
                                lblSyncing.Text = "Syncing Other Charge Items: (" + count + " of " + noOfItems + ")";
                                lblSyncing.Update();
                                // Each item is sent once, so any id that is not positive is shown
                                // as an error.
                                string id = SendOtherChargeToEZ(ret, 4);
                                if (Convert.ToInt32(id) > 0)
                                {
                                    lblSuccess.Text = ret.Name.GetValue() + " synced successfully";
                                    taskIds.Add(Convert.ToInt32(id));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + ret.Name.GetValue();
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                count++;
                            }

                        }
                        // The next page starts at this FullName, inclusive.
                        fromName = retList.GetAt(retList.Count - 1).FullName.GetValue();
                    }
                    ItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    retList = response.Detail as IItemOtherChargeRetList;
                    retListIndex = 1;
                    // A non-zero status is reported under "tasks" and stops the loop on its next
                    // check.
                    if (response == null || response.StatusCode != 0)
                    {
                        SendErrorToEZ("tasks", response.StatusMessage);
                    }
                }
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
                // Marks the send pass as completed with items, in contrast to the true set when
                // nothing was found.
                endTaskSession = false;
            }
            catch (Exception e)
            {

                logExceptions(e, "tasks");
            }
        }
    }
}

/*
 * Fetches task records from a web API, creates a matching QuickBooks item for each one through a
 * QBFC session, and writes QuickBooks' ListID and EditSequence back through the same API.
 * ReverseSyncTask posts taskIds to APIUrl.getTask and parses the reply into task objects. It opens
 * a session and, for each task, sends one add request whose kind depends on TaskType: service,
 * non-inventory, other charge or payroll wage. When an add comes back with status 3100,
 * appPriority decides the next step: "0" modifies the existing QuickBooks record from the task,
 * and "1" queries that record and passes it to a Send...ToEZ method. Results appear in the form's
 * labels and progress bar, failures go to SendErrorToEZ, any exception is logged under "tasks",
 * and the finally block ends the session while booSessionBegun is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Interop.QBFC13;
using System.Linq;
using Newtonsoft.Json;
using JalveDor.Data;
using System.Web.Script.Serialization;
using System.Security.Principal;

namespace JalveDor{
    public partial class Form1 : Form{
        /// <summary>
        /// Runs synchronously on the form and calls Update() on labels inside the loop, so each
        /// label repaints as each task is processed. It reads the shared fields taskIds,
        /// appPriority, strServiceItems and sessionManager, and it clears and later checks
        /// booSessionBegun.
        /// </summary>
        void ReverseSyncTask(){
            try{
            // getHomeCompanyInfo runs before the progress bar is shown and before any task is
            // fetched; because it is inside the try, an exception from it is logged and no task is
            // processed.
            getHomeCompanyInfo();
            pbSyncProgressBar.Visible = true;
            // Minimum and Value start at 1, and Maximum is set to the task count further down.
            // With 3 tasks the bar goes 1, 2, 3, and the third PerformStep is held at Maximum by
            // the control. With 1 task, Minimum and Maximum are equal from the start.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            var serializer = new JavaScriptSerializer();
            // taskIds is sent to APIUrl.getTask as JSON. The reply text is parsed into a list of
            // task objects, so the property names of task must match the reply's JSON keys for
            // JavaScriptSerializer to fill them.
            var serializedTaskJson = serializer.Serialize(taskIds);
            var jsonsTaskString = updateData(APIUrl.getTask, serializedTaskJson);
            List<task> tasks = serializer.Deserialize<List<task>>(jsonsTaskString);
            // With an empty list, no session is begun, nothing is sent to QuickBooks, and control
            // goes straight to hiding the bar and clearing the labels.
            if(tasks.Count > 0){
                int numberOfItems = tasks.Count;
                int count = 1;
                // strServiceItems supplies the label text, and the per-task "n of total" counter
                // is shown separately in lblSyncNumber.
                lblSyncing.Text = "Syncing " + strServiceItems + ": ";
                lblSyncing.Update();
                pbSyncProgressBar.Maximum = numberOfItems;
                // The flag is cleared just before beginSession, so the finally block ends a
                // session only if something sets the flag true again after this point. If
                // beginSession or validateQBPath throws, cleanup depends on the flag's value at
                // that moment.
                booSessionBegun = false;
                    
                //Create the session Manager object

                beginSession();
                validateQBPath(sessionManager);
                // This message set is created once and reused for every add request. The modify
                // and query branches build their own sets through getLatestMsgSetRequest, so this
                // set only ever carries adds.
                IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
                // roeContinue tells QuickBooks to keep processing the set after a request fails.
                // Each set here holds a single request, so a failure shows up as a non-zero
                // StatusCode in the response instead of stopping the loop.
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                //initialize QBFC item objects
                IItemServiceAdd item = null;
                // The request variables are declared outside the loop and reassigned by the
                // matching case. Each one refers to the add appended to the shared set for the
                // current task only.
                IItemNonInventoryAdd nonitem = null;
                IItemOtherChargeAdd otheritem = null;
                IPayrollItemWageAdd wageitem = null;

                // Tasks are handled one at a time, in list order. Each iteration makes its own
                // round trips to QuickBooks and to the API before the next task starts.
                foreach (task taskData in tasks){
                    // Clearing at the start of each task means DoRequests sends only this task's
                    // add, so the response at index 0 belongs to it. Without this, the set would
                    // keep earlier adds and resend them every time.
                    requestMsgSet.ClearRequests();
                    lblSyncNumber.Text = count + " of " + numberOfItems;
                    lblSyncNumber.Update();
                    // TaskType selects the QuickBooks item kind: 1 service, 3 non-inventory, 4
                    // other charge, 5 payroll wage. Any other value matches no case, so that task
                    // is skipped but is still counted and stepped on the bar.
                    switch (taskData.TaskType){
                        case 1://Service item
                            item = requestMsgSet.AppendItemServiceAddRq();
                            // TaskName becomes the item's own name, while FullName holds the
                            // colon-separated path that includes the parents; the two are used for
                            // different fields.
                            item.IsActive.SetValue(taskData.Status);
                            item.Name.SetValue(taskData.TaskName);
                            //Map sub items of parent
                            if (taskData.SubLevel > 0){
                                // The parent path is FullName minus its last segment. For example,
                                // "Design:Web:Layout" splits into three parts, the loop appends
                                // "Design:" and "Web:", and trimming the final colon leaves
                                // "Design:Web". SubLevel > 0 needs at least one colon in FullName;
                                // with none, parentRefName stays empty, Substring(0, -1) throws,
                                // and the outer catch ends the whole run.
                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                string parentRefName = "";
                                for (int i = 0; i < subItemsList.Count -1; i++){
                                    parentRefName += subItemsList[i] + ":";
                                }
                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                item.ParentRef.FullName.SetValue(parentRefName);
                            }
                            // The single-account SalesOrPurchase form of the OR is filled with
                            // AccountName, and the SalesAndPurchase form is not set.
                            item.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.SetValue(taskData.AccountName);

                            //execute the message set request and acquire response
                            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                            // responseMsgSet is declared in case 1, but a switch body is one
                            // scope, so cases 3, 4 and 5 assign to it, and to oResponse, without
                            // declaring them. Moving these declarations out of case 1 means
                            // declaring them somewhere else. Index 0 is this task's add, because
                            // the set holds one request.
                            IResponse oResponse = responseMsgSet.ResponseList.GetAt(0);
                            // Detail is cast before the status check; on success it holds the new
                            // record, whose ListID and EditSequence are read next.
                            IItemServiceRet itemRet = (IItemServiceRet)oResponse.Detail;
                            if (oResponse.StatusCode == 0){
                                // The JSON body is built by concatenation from TaskID, the new
                                // ListID and the EditSequence. The priority "0" branch below reads
                                // QBListID and QBEditSequence from the task, so these stored
                                // values can feed a later modify when the API returns them.
                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + itemRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + itemRet.EditSequence.GetValue() + "\"}";
                                // updateData's return value is not checked here, so the success
                                // label is set whether or not the write-back succeeds.
                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                            }
                            else{
                                // 3100 is the only non-zero status treated as something to
                                // reconcile; every other status is reported through SendErrorToEZ
                                // with QuickBooks' message.
                                if (oResponse.StatusCode == 3100){
                                // The success text is set before the priority switch. Any branch
                                // that fails overwrites it with error text, so it remains only
                                // when reconciliation succeeds.
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                                // appPriority is compared as a string. "0" pushes task data into
                                // QuickBooks with a modify, "1" pulls the QuickBooks record back
                                // to the API, and any other value is reported as an error.
                                switch (appPriority){
                                    case "0":
                                        List<string> listids = new List<string>();
                                        // With no stored QBListID, the ID pair is fetched through
                                        // getTaskListId; otherwise the stored ListID and
                                        // EditSequence are added in that order.
                                        if (string.IsNullOrEmpty(taskData.QBListID)){
                                            listids = getTaskListId(taskData);
                                        }
                                        else
                                        {
                                           // The order matters: index 0 must be the ListID and
                                           // index 1 the EditSequence, because the modify below
                                           // reads them by position.
                                           listids.Add(taskData.QBListID);
                                           listids.Add(taskData.QBEditSequence);
                                        }
                                        // The modify reads listids[0] and listids[1], so the list
                                        // must hold both values. An empty list skips the modify
                                        // without reporting an error, and the success text stays.
                                        if (listids.Count > 0)
                                        {
                                            // A fresh set is used so the modify does not share the
                                            // add set, which is cleared anyway at the start of the
                                            // next task.
                                            IMsgSetRequest requestMsgSetMod = getLatestMsgSetRequest(sessionManager);
                                            IItemServiceMod itemMod = requestMsgSetMod.AppendItemServiceModRq();
                                            itemMod.IsActive.SetValue(taskData.Status);
                                            itemMod.Name.SetValue(taskData.TaskName);
                                            // QuickBooks finds the record by ListID and accepts
                                            // the modify only if EditSequence matches the record's
                                            // current value. An outdated stored sequence makes the
                                            // modify fail, and its status message is reported
                                            // below.
                                            itemMod.ListID.SetValue(listids[0]);
                                            itemMod.EditSequence.SetValue(listids[1]);
                                            //Map sub items of parent
                                            if (taskData.SubLevel > 0)
                                            {
                                                // The same parent-path rule as the add applies:
                                                // everything before the last colon of FullName, with
                                                // the same need for at least one colon.
                                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                                string parentRefName = "";
                                                for (int i = 0; i < subItemsList.Count - 1; i++)
                                                {
                                                    parentRefName += subItemsList[i] + ":";
                                                }
                                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                                itemMod.ParentRef.FullName.SetValue(parentRefName);
                                            }
                                            // ORSalesPurchaseMod with SalesOrPurchaseMod is the
                                            // modify counterpart of the add's single-account
                                            // branch.
                                            itemMod.ORSalesPurchaseMod.SalesOrPurchaseMod.AccountRef.FullName.SetValue(taskData.AccountName);
                                            responseMsgSet = sessionManager.DoRequests(requestMsgSetMod);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                            if (oResponse.StatusCode != 0){
                                                lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                                // The QuickBooks status message is forwarded under
                                                // "tasks", so the API receives the reason without
                                                // the TaskID.
                                                SendErrorToEZ("tasks", oResponse.StatusMessage);
                                            }
                                            else
                                            {
                                                // A modify does not change the ListID, so listids[0]
                                                // is sent back together with the new EditSequence
                                                // from the response. Storing it means a later modify
                                                // of this task does not reuse the outdated sequence.
                                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + listids[0] + "\",\"QBEditSequence\":\"" + ((IItemServiceRet)oResponse.Detail).EditSequence.GetValue() + "\"}";
                                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                            }
                                        }
                                         break;
                                    case "1":
                                        // With priority "1", QuickBooks' data wins: the existing
                                        // item is queried by name and handed to SendItemToEZ, and
                                        // none of the task's values are written to QuickBooks.
                                        IMsgSetRequest requestSetQuery = getLatestMsgSetRequest(sessionManager);
                                        IItemServiceQuery itemQuery = requestSetQuery.AppendItemServiceQueryRq();
                                        // Setting FromName and ToName to the same FullName narrows
                                        // the name range to that one name.
                                        itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                        itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                        //execute the message set request and acquire response
                                        responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                        oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        // A non-zero status on the first query leads to a second
                                        // try on the same request object, with ActiveStatus
                                        // limited to inactive items. The name range is set again
                                        // before the request is resent.
                                        if (oResponse.StatusCode != 0)
                                        {
                                            //In case item is inactive
                                            itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                            itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                            itemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                            responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        }
                                        // This status is from the second query if the first one
                                        // failed, otherwise from the first; a failure of both
                                        // falls to the error branch.
                                        if (oResponse.StatusCode == 0)
                                        {
                                            // Only the first record in the returned list is used.
                                            IItemServiceRetList queryItemResponseList = oResponse.Detail as IItemServiceRetList;
                                            IItemServiceRet queryItemResponse = queryItemResponseList.GetAt(0);
                                            // The number passed along is the same type code as the
                                            // TaskType case, 1 for service items.
                                            SendItemToEZ(queryItemResponse, 1);
                                        }
                                        else
                                        {
                                            // The error text replaces the success text set before
                                            // the switch, and SendErrorToEZ carries the query's
                                            // status message.
                                            lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                            SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        }
                                        break;
                                    default:
                                        // An appPriority other than "0" or "1" leaves the 3100
                                        // result unreconciled and reports the add's status message
                                        // as an error.
                                        lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                        SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        break;
                                    }
                                }
                                else
                                {
                                    // Any non-zero status other than 3100 ends handling of this
                                    // task here, and the next task still runs.
                                    lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                    SendErrorToEZ("tasks", oResponse.StatusMessage);
                                }
                            }
                            break;
                        // The non-inventory case repeats the service case step by step with the
                        // NonInventory request and return types. All four cases share this
                        // structure, so a change to the flow in one has to be repeated in each.
                        case 3: //non-inventory item
                            nonitem = requestMsgSet.AppendItemNonInventoryAddRq();
                            nonitem.IsActive.SetValue(taskData.Status);
                            nonitem.Name.SetValue(taskData.TaskName);
                            //Map sub items of parent
                            if (taskData.SubLevel > 0){
                                // Same parent-path rule: the text before the last colon of
                                // FullName, which must contain a colon when SubLevel > 0.
                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                string parentRefName = "";
                                for (int i = 0; i < subItemsList.Count -1; i++){
                                    parentRefName += subItemsList[i] + ":";
                                }
                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                nonitem.ParentRef.FullName.SetValue(parentRefName);
                            }
                            nonitem.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.SetValue(taskData.AccountName);

                            //execute the message set request and acquire response
                            responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                            // On success, the cast result supplies the ListID and EditSequence
                            // sent back, as in the service case.
                            IItemNonInventoryRet inventoryItemRet = (IItemNonInventoryRet)oResponse.Detail;
                            if (oResponse.StatusCode == 0){
                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + inventoryItemRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + inventoryItemRet.EditSequence.GetValue() + "\"}";
                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                            }
                            else{
                                // 3100 again leads to reconciliation by appPriority, and any other
                                // non-zero status is reported as an error.
                                if (oResponse.StatusCode == 3100){
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                                switch (appPriority){
                                    case "0":
                                        List<string> listids = new List<string>();
                                        if (string.IsNullOrEmpty(taskData.QBListID)){
                                            // getTaskListId must return the ListID first and the
                                            // EditSequence second, as the modify below reads them
                                            // by position.
                                            listids = getTaskListId(taskData);
                                        }
                                        else
                                        {
                                           listids.Add(taskData.QBListID);
                                           listids.Add(taskData.QBEditSequence);
                                        }
                                        if (listids.Count > 0)
                                        {
                                            IMsgSetRequest requestMsgSetMod = getLatestMsgSetRequest(sessionManager);
                                            // The non-inventory modify is built on its own set and
                                            // matched by ListID and EditSequence, as with service
                                            // items.
                                            IItemNonInventoryMod nonitemMod = requestMsgSetMod.AppendItemNonInventoryModRq();
                                            nonitemMod.IsActive.SetValue(taskData.Status);
                                            nonitemMod.Name.SetValue(taskData.TaskName);
                                            nonitemMod.ListID.SetValue(listids[0]);
                                            nonitemMod.EditSequence.SetValue(listids[1]);
                                            //Map sub items of parent
                                            if (taskData.SubLevel > 0)
                                            {
                                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                                string parentRefName = "";
                                                for (int i = 0; i < subItemsList.Count - 1; i++)
                                                {
                                                    parentRefName += subItemsList[i] + ":";
                                                }
                                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                                // The parent path is built the same way as for the
                                                // add, so a parent rename in FullName moves the item
                                                // to the new parent.
                                                nonitemMod.ParentRef.FullName.SetValue(parentRefName);
                                            }
                                            nonitemMod.ORSalesPurchaseMod.SalesOrPurchaseMod.AccountRef.FullName.SetValue(taskData.AccountName);
                                            responseMsgSet = sessionManager.DoRequests(requestMsgSetMod);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                            // A failed modify is reported, and nothing is written
                                            // back, so the stored EditSequence stays as it was.
                                            if (oResponse.StatusCode != 0){
                                                lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                                SendErrorToEZ("tasks", oResponse.StatusMessage);
                                            }
                                            else
                                            {
                                                // The new EditSequence from the modify response is
                                                // stored with the unchanged ListID.
                                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + listids[0] + "\",\"QBEditSequence\":\"" + ((IItemNonInventoryRet)oResponse.Detail).EditSequence.GetValue() + "\"}";
                                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                            }
                                        }
                                         break;
                                    case "1":
                                        IMsgSetRequest requestSetQuery = getLatestMsgSetRequest(sessionManager);
                                        IItemNonInventoryQuery nonitemQuery = requestSetQuery.AppendItemNonInventoryQueryRq();
                                        nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                        // This is an exact-name query for the non-inventory
                                        // record, with the same inactive retry below as the
                                        // service query.
                                        nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                        //execute the message set request and acquire response
                                        responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                        oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        // The retry reruns the same request object with the
                                        // inactive-only filter added.
                                        if (oResponse.StatusCode != 0)
                                        {
                                            //In case item is inactive
                                            nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                            nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                            nonitemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                            responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        }
                                        if (oResponse.StatusCode == 0)
                                        {
                                            // Only the first record returned is sent.
                                            IItemNonInventoryRetList queryItemResponseList = oResponse.Detail as IItemNonInventoryRetList;
                                            IItemNonInventoryRet queryItemResponse = queryItemResponseList.GetAt(0);
                                            // 3 is the non-inventory type code, matching this
                                            // case.
                                            SendNonItemToEZ(queryItemResponse, 3);
                                        }
                                        else
                                        {
                                            lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                            // Both queries failed, so the last query's status
                                            // message is reported.
                                            SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        }
                                        break;
                                    default:
                                        lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                        SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        break;
                                    }
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                    SendErrorToEZ("tasks", oResponse.StatusMessage);
                                }
                            }
                            break;
                        // The other charge case follows the same add, 3100 reconciliation and
                        // write-back steps, using the OtherCharge types.
                        case 4: //other charge item
                            otheritem = requestMsgSet.AppendItemOtherChargeAddRq();
                            otheritem.IsActive.SetValue(taskData.Status);
                            otheritem.Name.SetValue(taskData.TaskName);
                            //Map sub items of parent
                            if (taskData.SubLevel > 0){
                                // Same parent-path rule, which needs a colon in FullName whenever
                                // SubLevel > 0.
                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                string parentRefName = "";
                                for (int i = 0; i < subItemsList.Count -1; i++){
                                    parentRefName += subItemsList[i] + ":";
                                }
                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                otheritem.ParentRef.FullName.SetValue(parentRefName);
                            }
                            otheritem.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.SetValue(taskData.AccountName);

                            //execute the message set request and acquire response
                            responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                            // On success, this cast supplies the ListID and EditSequence for the
                            // write-back.
                            IItemOtherChargeRet otherchargeItemRet = (IItemOtherChargeRet)oResponse.Detail;
                            if (oResponse.StatusCode == 0){
                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + otherchargeItemRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + otherchargeItemRet.EditSequence.GetValue() + "\"}";
                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                            }
                            else{
                                if (oResponse.StatusCode == 3100){
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                                switch (appPriority){
                                    case "0":
                                        List<string> listids = new List<string>();
                                        if (string.IsNullOrEmpty(taskData.QBListID)){
                                            // If QBListID is missing, the pair comes from
                                            // getTaskListId; it must be ListID then EditSequence.
                                            listids = getTaskListId(taskData);
                                        }
                                        else
                                        {
                                           listids.Add(taskData.QBListID);
                                           listids.Add(taskData.QBEditSequence);
                                        }
                                        if (listids.Count > 0)
                                        {
                                            IMsgSetRequest requestMsgSetMod = getLatestMsgSetRequest(sessionManager);
                                            // The other charge modify is sent on its own set and
                                            // matched by ListID and EditSequence.
                                            IItemOtherChargeMod otheritemMod = requestMsgSetMod.AppendItemOtherChargeModRq();
                                            otheritemMod.IsActive.SetValue(taskData.Status);
                                            otheritemMod.Name.SetValue(taskData.TaskName);
                                            otheritemMod.ListID.SetValue(listids[0]);
                                            otheritemMod.EditSequence.SetValue(listids[1]);
                                            //Map sub items of parent
                                            if (taskData.SubLevel > 0)
                                            {
                                                List<string> subItemsList = taskData.FullName.Split(':').ToList<string>();
                                                string parentRefName = "";
                                                for (int i = 0; i < subItemsList.Count - 1; i++)
                                                {
                                                    parentRefName += subItemsList[i] + ":";
                                                }
                                                parentRefName = parentRefName.Substring(0, parentRefName.Length - 1);
                                                otheritemMod.ParentRef.FullName.SetValue(parentRefName);
                                            }
                                            otheritemMod.ORSalesPurchaseMod.SalesOrPurchaseMod.AccountRef.FullName.SetValue(taskData.AccountName);
                                            responseMsgSet = sessionManager.DoRequests(requestMsgSetMod);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                            // A non-zero modify status is reported, and the stored
                                            // sequence is left unchanged.
                                            if (oResponse.StatusCode != 0){
                                                lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                                SendErrorToEZ("tasks", oResponse.StatusMessage);
                                            }
                                            else
                                            {
                                                // The ListID is unchanged; only the EditSequence
                                                // from the response is new.
                                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + listids[0] + "\",\"QBEditSequence\":\"" + ((IItemOtherChargeRet)oResponse.Detail).EditSequence.GetValue() + "\"}";
                                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                            }
                                        }
                                         break;
                                    case "1":
                                        IMsgSetRequest requestSetQuery = getLatestMsgSetRequest(sessionManager);
                                        // This is an exact-name query for the other charge record,
                                        // retried below for inactive records.
                                        IItemOtherChargeQuery otheritemQuery = requestSetQuery.AppendItemOtherChargeQueryRq();
                                        otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                        otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                        //execute the message set request and acquire response
                                        responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                        oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        // The same request object is resent with ActiveStatus set
                                        // to inactive-only.
                                        if (oResponse.StatusCode != 0)
                                        {
                                            //In case item is inactive
                                            otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                            otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                            otheritemQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                            responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        }
                                        if (oResponse.StatusCode == 0)
                                        {
                                            // Only the first returned record is used.
                                            IItemOtherChargeRetList queryItemResponseList = oResponse.Detail as IItemOtherChargeRetList;
                                            IItemOtherChargeRet queryItemResponse = queryItemResponseList.GetAt(0);
                                            // 4 is the other charge type code, matching this case.
                                            SendOtherChargeToEZ(queryItemResponse, 4);
                                        }
                                        else
                                        {
                                            lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                            SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        }
                                        break;
                                    default:
                                        lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                        SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        break;
                                    }
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                    SendErrorToEZ("tasks", oResponse.StatusMessage);
                                }
                            }
                            break;
                        // Payroll wage items get no parent reference and set ExpenseAccountRef
                        // instead of a sales or purchase account, so SubLevel and the FullName
                        // path play no part in the add.
                        case 5: //payroll wage item
                            wageitem = requestMsgSet.AppendPayrollItemWageAddRq();
                            wageitem.IsActive.SetValue(taskData.Status);
                            wageitem.Name.SetValue(taskData.TaskName);
                            wageitem.ExpenseAccountRef.FullName.SetValue(taskData.AccountName);

                            //execute the message set request and acquire response
                            responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                            // On success, the cast supplies the ListID and EditSequence for the
                            // write-back, as in the other cases.
                            IPayrollItemWageRet payrollItemWageRet = (IPayrollItemWageRet)oResponse.Detail;
                            if (oResponse.StatusCode == 0){
                                // The stored values are not used for a later modify of payroll
                                // items, since priority "0" below does not modify them.
                                var postDataStr = "{\"TaskID\":\"" + taskData.TaskID + "\",\"QBListID\":\"" + payrollItemWageRet.ListID.GetValue() + "\",\"QBEditSequence\":\"" + payrollItemWageRet.EditSequence.GetValue() + "\"}";
                                updateData(APIUrl.updateTaskQBListID, postDataStr);
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                            }
                            else{
                                // 3100 is reconciled only through priority "1"; priority "0"
                                // reports an error instead.
                                if (oResponse.StatusCode == 3100){
                                lblSuccess.Text = taskData.FullName + " synced successfully";
                                switch (appPriority){
                                    // For payroll items, priority "0" reports an error naming the
                                    // TaskID instead of sending a modify, which replaces the
                                    // success text set just above.
                                    case "0":
                                        lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                        SendErrorToEZ("tasks", "TaskID:"+taskData.TaskID+" Payroll items cannot be modified in QB");
                                        break;
                                    case "1":
                                        IMsgSetRequest requestSetQuery = getLatestMsgSetRequest(sessionManager);
                                        IPayrollItemWageQuery wageQueryRq = requestSetQuery.AppendPayrollItemWageQueryRq();
                                        // Payroll queries use ORListQuery and ListFilter instead
                                        // of the class-aware filter used for items, but the
                                        // exact-name range and the inactive retry work the same
                                        // way.
                                        wageQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                        wageQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                        //execute the message set request and acquire response
                                        responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                        oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        // The retry resends the same payroll query with only
                                        // inactive records allowed.
                                        if (oResponse.StatusCode != 0)
                                        {
                                            //In case item is inactive
                                            wageQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                            wageQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(taskData.FullName);
                                            wageQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(taskData.FullName);
                                            responseMsgSet = sessionManager.DoRequests(requestSetQuery);
                                            oResponse = responseMsgSet.ResponseList.GetAt(0);
                                        }
                                        if (oResponse.StatusCode == 0)
                                        {
                                            // Only the first record from the returned list is
                                            // sent.
                                            IPayrollItemWageRetList queryItemResponseList = oResponse.Detail as IPayrollItemWageRetList;
                                            IPayrollItemWageRet queryItemResponse = queryItemResponseList.GetAt(0);
                                            // 5 is the payroll wage type code, matching this case.
                                            SendPayrollItemWageToEZ(queryItemResponse, 5);
                                        }
                                        else
                                        {
                                            lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                            // The status message of the last query that ran is the
                                            // one reported.
                                            SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        }
                                        break;
                                    default:
                                        lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                        SendErrorToEZ("tasks", oResponse.StatusMessage);
                                        break;
                                    }
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + taskData.FullName;
                                    SendErrorToEZ("tasks", oResponse.StatusMessage);
                                }
                            }
                            break;
                    }
                    // lblSuccess is repainted once per task, after the switch, showing that task's
                    // final message. PerformStep and count++ run for every task, including ones
                    // whose TaskType matched no case.
                    lblSuccess.Update();
                    pbSyncProgressBar.PerformStep();
                    count++;
                }
            }
            // Reached only when no exception was thrown, including when the task list was empty;
            // it hides the bar and clears all three labels.
            pbSyncProgressBar.Visible = false;
            lblSuccess.Text = "";
            lblSyncNumber.Text = "";
            lblSyncing.Text = "";
            lblSyncing.Update();
            }
            catch (Exception syncException){
                // Any exception from fetching, parsing, building requests or calling QuickBooks
                // stops the remaining tasks. It is logged under "tasks", and the labels and bar
                // keep their last values because the reset above is skipped.
                logExceptions(syncException, "tasks");
            }
            finally{
                // The session is ended and the connection closed only while booSessionBegun is
                // true, whether the try finished normally or threw.
                if (booSessionBegun){
                    sessionManager.EndSession();
                    sessionManager.CloseConnection();
                    // The flag is cleared after closing, so it starts false on the next run.
                    booSessionBegun = false;
                }
                
            }
        }
    }
}

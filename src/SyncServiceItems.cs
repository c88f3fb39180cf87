/*
 * Pulls QBFC service items changed since the home company's last task sync date and sends each one
 * out through SendItemToEZ, walking the item list page by page in name order. It first runs a
 * single query only to count the changed items; that count drives the status posts and the
 * progress bar. It then adds paging filters to the same shared requestSet and runs it again for
 * each page. Afterwards it chains on to the non-inventory, other-charge and payroll wage syncs,
 * and posts a new last-sync stamp. It relies on Form1 state such as sessionManager, objHome,
 * empty, taskIds, noServiceItems and the updateSyncStatus and updateFullSync flags.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Security.Principal;
using Interop.QBFC13;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Linq;
using System.Security.Cryptography;

namespace JalveDor
{
	public partial class Form1 : System.Windows.Forms.Form
	{

                /// <summary>
                /// Entry point for the service-item sync. beginSession must open the session before
                /// getLatestMsgSetRequest builds requestSet from sessionManager.
                /// </summary>
                private void SyncServiceItem_Click()
                    {
                       
	                lblSyncing.Text = "Syncing "+strServiceItems+": ";
	                lblSyncing.Update ();

	                if(log)updateData(Data.APIUrl.logErrorFile,"ServiceItem:Home company call for user:"+userId);
	                // Runs before the session opens and before objHome is read for
	                // TaskLastSyncDate below.
	                getHomeCompanyInfo ();
	                // The bar starts at 1 and moves one step per item attempted; its Maximum is
	                // set to taskCount once paging begins.
	                pbSyncProgressBar.Minimum = 1;
	                pbSyncProgressBar.Value = 1;
	                pbSyncProgressBar.Step = 1;
	                // taskCount holds the number of changed items found by the counting pass.
	                // taskCountSent starts at 1 so the label reads "1 of N" for the first item.
	                // loopItemCount turns false after a short page.
	                int taskCount = 0;
	                int taskCountSent = 1;
	                bool loopItemCount = true;
	                try {
			
		                // Get message set request object
		                beginSession ();

		                // The same request object is used for the counting query and for every
		                // paged query, so filters set later stay on the query.
		                requestSet = getLatestMsgSetRequest (sessionManager);
		  
		                // Set Request Attributes
		                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
		  
		                // Append ItemServiceQuery Request to QBFCRequest Msg Set
		                IItemServiceQuery itemServiceQueryRq = requestSet.AppendItemServiceQueryRq(); // ItemServiceQueryRq

		                dynamic value = objHome["TaskLastSyncDate"];
		                // With no stored date, or when empty is set, the query takes only active
		                // items modified since 1990. Otherwise it takes items of all statuses
		                // since the stored date, so items made inactive since then are also
		                // returned.
		                if (value == null || empty) {
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue (ENActiveStatus.asActiveOnly);
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue (new DateTime (1990,1,1), true);
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue (System.DateTime.Now, true);
		                } else {
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue (ENActiveStatus.asAll);
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue (Convert.ToDateTime(value), true);
		                    itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue (System.DateTime.Now, true);
		                }
		                if(log)updateData(Data.APIUrl.logErrorFile,"ServiceItem:Filters added for user:"+userId);
		                // Do the request and get the response message set object
		                IMsgSetResponse msgSetResponse = sessionManager.DoRequests (requestSet);
		  
		                // Get the response list
		                IResponse objResponse = msgSetResponse.ResponseList.GetAt (0);
		                // Detail is read as a service-item list; the count and paging steps below
		                // read this list.
		                IItemServiceRetList objIItemServiceRetList = objResponse.Detail as IItemServiceRetList;
		                if(log)updateData(Data.APIUrl.logErrorFile,"ServiceItem:Got Response for user:"+userId);
		                if (objResponse.StatusCode == 0 && objResponse != null && objIItemServiceRetList.Count > 0 ) {
			                for (int i = 0; i < objIItemServiceRetList.Count; i++) {
				                IItemServiceRet ItemServiceRet = objIItemServiceRetList.GetAt (i);
				                // A negative difference means the item changed after the stored
				                // date. For example, a stored time of 10:00:00 and a TimeModified
				                // of 10:05:00 give -300 seconds, so the item is counted. When
				                // empty is set, every item is counted.
				                if (Convert.ToDateTime(value).Subtract(ItemServiceRet.TimeModified.GetValue()).TotalSeconds < 0 || empty) {
					                taskCount = taskCount + 1;
				                }
			                }
		                }

		                // Send the items to eZ
		                if (taskCount == 0 ) {
			                // Nothing to send, but the other item syncs still run, each preceded
			                // by a "t" status of -1 and an "s" status of the zero count.
			                noServiceItems++;
			                if (updateSyncStatus) {
				                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                if (updateFullSync) {
				                string syncCountParameters = "{\"count\":\"" + taskCount + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                syncNonInventoryItems ();
			                if (updateSyncStatus) {
				                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                if (updateFullSync) {
				                string syncCountParameters = "{\"count\":\"" + taskCount + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                syncOtherChargeItems ();
			                if (updateSyncStatus) {
				                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                if (updateFullSync) {
				                string syncCountParameters = "{\"count\":\"" + taskCount + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
				                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
			                }
			                syncPayrollWageItems ();
			                lblSuccess.Text = "";
			                lblSyncNumber.Text = "";
			                lblSyncing.Text = "";
			                pbSyncProgressBar.Visible = false;
			                // noServiceItems is a shared Form1 counter. When it equals 4 at this
			                // point, the method returns without posting a new last-sync stamp.
			                if (noServiceItems == 4) {
				                return;
			                }
			               
			                // The stamp is built as "task*userId*year-month-day*hour/minute", with
			                // unpadded numbers, so minute 7 is written as "7" and not "07".
			                string syncLastDateParametersNoItems = "task*" + userId + "*" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "*" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute;
			                updateData (Data.APIUrl.updateLastSyncDate, syncLastDateParametersNoItems);
			                return;
		                }
		                // Before any item is sent, the real count is posted under entity "t", and
		                // under entity "s" as well when a full sync is running.
		                if (updateSyncStatus) {
			                string syncCountParameters = "{\"count\":\"" + taskCount + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
			                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
		                }
		                if (updateFullSync) {
			                string syncCountParameters = "{\"count\":\"" + taskCount + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
			                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
		                }
		                // "!" is the starting name for the first page of the name range; later
		                // pages start from the last FullName seen.
		                string fromName = "!";
		                itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue (maxRecords);
		                itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue (fromName);
		                // This reruns the same query, now with MaxReturned and the name range set
		                // on top of the modified-date filters.
		                msgSetResponse = sessionManager.DoRequests (requestSet);
		  
		                // Get the response list
		                IResponse objResponseNew = msgSetResponse.ResponseList.GetAt (0);
		                objIItemServiceRetList = objResponseNew.Detail as IItemServiceRetList;
		                int start = 0;
		                if(log)updateData(Data.APIUrl.logErrorFile,"ServiceItem:Send items for user:"+userId);
		                // The loop runs while the last response succeeded and returned rows. A
		                // page shorter than maxRecords clears loopItemCount, so that page is
		                // processed and then the loop ends.
		                while ((objResponseNew.StatusCode == 0 && objResponseNew != null && objIItemServiceRetList.Count > 0) && loopItemCount) {
			                if (objIItemServiceRetList.Count < maxRecords) {
				                loopItemCount = false;
			                }
			                pbSyncProgressBar.Maximum = taskCount;
			                if (objIItemServiceRetList.Count != 0) {
				                // start is 0 on the first page and 1 afterwards. Each later page
				                // begins at the previous page's last FullName, so its first record
				                // repeats an item that was already handled.
				                for (int i = start; i <= objIItemServiceRetList.Count - 1; i++) {
					                IItemServiceRet ItemServiceRetN = objIItemServiceRetList.GetAt (i);
					                // The same modified-after check as in the counting pass, so
					                // the items sent match taskCount.
					                if (Convert.ToDateTime(value).Subtract(ItemServiceRetN.TimeModified.GetValue()).TotalSeconds < 0 || empty) {
						                lblSyncing.Text = "Syncing " + strServiceItems + ": (" + taskCountSent + " of " + taskCount + ")";
						                lblSyncing.Update ();
						                String taskId;
						                int flag = 0;
						                // A result of -2 on the first try syncs the parent item,
						                // if there is one, and then sends again once. A second -2,
						                // or any other result, leaves the loop. The retry also
						                // happens when ParentRef is null.
						                do {
							                taskId = SendItemToEZ (ItemServiceRetN, 1);

							                if (Convert.ToInt32 (taskId) == -2 && flag == 0) {
								                if (ItemServiceRetN.ParentRef!=null) syncParentServiceItem(ItemServiceRetN.ParentRef.FullName.GetValue());
								                flag++;
							                }
							                else {
								                break;
							                }
						                } while (true);
						                // Only a positive id counts as success and is added to
						                // taskIds. Zero or negative results just show an error
						                // label.
						                if (Convert.ToInt32 (taskId) > 0) {
							                flag = 0;
							                //Only when item synced id is returned
							                lblSuccess.Text = ItemServiceRetN.Name.GetValue () + " synced successfully";
							                taskIds.Add (Convert.ToInt32 (taskId));
						                } else {
							                if (ItemServiceRetN.Name != null) {
								                lblSuccess.Text = "Error in syncing " + ItemServiceRetN.Name.GetValue ();
							                }
						                }
						                lblSuccess.Update ();
						                // The bar steps and taskCountSent increases for every
						                // attempt, whether it succeeded or failed.
						                pbSyncProgressBar.PerformStep ();
						                taskCountSent++;
						  
					                }
				                }
				                // The next page's name range starts from this page's last record.
				                fromName = objIItemServiceRetList.GetAt (objIItemServiceRetList.Count - 1).FullName.GetValue ();
			                }

			                itemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue (fromName);
			                msgSetResponse = sessionManager.DoRequests (requestSet);
			                objResponseNew = msgSetResponse.ResponseList.GetAt (0);
			                objIItemServiceRetList = objResponseNew.Detail as IItemServiceRetList;
			                // Every later page skips its first record; see the start comment
			                // above.
			                start = 1;
			                // A failed page is reported under "tasks"; its StatusCode also ends
			                // the loop.
			                if (objResponseNew == null || objResponseNew.StatusCode != 0) {
				                SendErrorToEZ ("tasks", objResponseNew.StatusMessage);
			                }
		                }
		                lblSuccess.Text = "";
		                lblSyncNumber.Text = "";
		                lblSyncing.Text = "";
		                pbSyncProgressBar.Visible = false;
		
		                // The same chain as the no-items path: a "t" status of -1 before each
		                // follow-on item sync, but with no "s" posts here.
		                if (updateSyncStatus) {
			                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
			                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
		                }
		                syncNonInventoryItems ();
		                if (updateSyncStatus) {
			                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
			                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
		                }
		                syncOtherChargeItems ();
		                if (updateSyncStatus) {
			                string syncCountParameters = "{\"count\":\"" + -1 + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
			                updateData (Data.APIUrl.updateSyncStatus, syncCountParameters);
		                }
		                syncPayrollWageItems ();
		                // A new stamp in the same format as above is posted once all the chained
		                // syncs have returned.
		                string syncLastDateParameters = "task*" + userId + "*" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "*" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute;
		                updateData (Data.APIUrl.updateLastSyncDate, syncLastDateParameters);
	                } catch (Exception exc) {
		                // Any exception skips the rest of the chain and the last-sync stamp, and
		                // is logged under "tasks".
		                logExceptions (exc, "tasks");
	                }
        }

	}
}

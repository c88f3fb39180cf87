/*
 * Pulls payroll wage items from QuickBooks through QBFC, counts those changed since the last task
 * sync, reports that count, then pages through the items by name and sends each one on. The first
 * query uses only a modified-date filter and serves to count the items. The same request object is
 * then reused with a page size and a name range, and re-sent after each page with the range moved
 * to the last name seen. The progress bar and labels are updated for each item and cleared at the
 * end.
 */
using Interop.QBFC13;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using JalveDor.Data;
using System;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reads TaskLastSyncDate from objHome, so objHome must be loaded before this runs.
        /// </summary>
        private void syncPayrollWageItems()
        {
            pbSyncProgressBar.Visible = true;

            lblSyncing.Text = "Syncing: ";
            lblSyncing.Update();

            // The bar starts at 1 and moves one step per sent item; Maximum is set later to Count.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;

            int Count = 0;
            int SyncCnt = 1;
            bool morewageitems = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                // roeContinue makes QuickBooks keep processing the set after a request error, so
                // failures show up through StatusCode rather than stopping the set.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IPayrollItemWageQuery PayrollItemWageQuery = requestSet.AppendPayrollItemWageQueryRq();
                dynamic lastSyncDate = objHome["TaskLastSyncDate"];
                // With no last sync date or the empty flag set, only active items are fetched from
                // 1990 onward; otherwise all items, inactive ones included, modified since the
                // last sync.
                if (lastSyncDate == null || empty)
                {
                    PayrollItemWageQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    PayrollItemWageQuery.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 01), true);
                    PayrollItemWageQuery.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                {
                    PayrollItemWageQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    PayrollItemWageQuery.ORListQuery.ListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(lastSyncDate), true);
                    PayrollItemWageQuery.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                if (log)
                updateData(APIUrl.logErrorFile, "PayrollWage:ADded Filter for user:" + userId);
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse WageResponse = responseSet.ResponseList.GetAt(0);
                IPayrollItemWageRetList WageRetList = WageResponse.Detail as IPayrollItemWageRetList;
                if (log)
                updateData(APIUrl.logErrorFile, "PayrollWage:Got Response for user:" + userId);
                if (WageResponse.StatusCode == 0 && WageResponse != null && WageRetList.Count > 0)
                {
                    for (int i = 0; i < WageRetList.Count; i++)
                    {
                        IPayrollItemWageRet WageRet = WageRetList.GetAt(i);
                        // dt is the seconds from an item's modification time to the last sync, and
                        // a negative value means the item changed later; e.g. last sync 10:00 and
                        // modified 10:05 gives -300, so the item is counted.
                        var dt = Convert.ToDateTime(lastSyncDate).Subtract(WageRet.TimeModified.GetValue()).TotalSeconds;
                        if (dt < 0 || empty) //For Full Time Sync and -ve value of Sec if old Sync Date
                        {
                            Count++;
                        }
                    }
                }
                if (updateSyncStatus)
                {
                    // The count is reported under entity "t" here and under entity "s" in the
                    // full-sync branch below.
                    String syncData = "{\"count\":\"" + Count + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncData);
                }

                if (updateFullSync)
                {
                    String syncData = "{\"count\":\"" + Count + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncData);
                }

                // When nothing changed, paging is skipped: the UI is cleared and endTaskSession is
                // set true before returning.
                if (Count == 0)
                {
                    noServiceItems++;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Update();
                    lblSyncing.Update();
                    lblSyncNumber.Update();
                    endTaskSession = true;
                    return;
                }

                String lastName = "!";

                // The date filter from the counting query stays on the request, so pages return
                // the same set of items, at most maxRecords at a time, beginning at the name "!".
                PayrollItemWageQuery.ORListQuery.ListFilter.MaxReturned.SetValue(maxRecords);
                PayrollItemWageQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);
                responseSet = sessionManager.DoRequests(requestSet);
                WageResponse = responseSet.ResponseList.GetAt(0);
                WageRetList = WageResponse.Detail as IPayrollItemWageRetList;
                int start = 0;
                if (log)
                    updateData(APIUrl.logErrorFile, "PayrollWage:Send for user:" + userId);
                while (WageResponse.StatusCode == 0 && WageResponse != null && WageRetList.Count > 0 && morewageitems)
                {
                    // A page shorter than maxRecords is the last one, so the loop stops after
                    // handling it.
                    if (WageRetList.Count < maxRecords)
                        morewageitems = false;
                    pbSyncProgressBar.Maximum = Count;
                    if (WageRetList.Count != 0)
                    {
                        // start is 0 on the first page and 1 afterwards, because the next page
                        // begins at lastName and so repeats the item already sent; e.g. with
                        // maxRecords 3 and names A to D, page one sends A, B, C and page two
                        // returns C, D and sends only D.
                        for (int i = start; i <= WageRetList.Count - 1; i++)
                        {
                            IPayrollItemWageRet WageRet = WageRetList.GetAt(i);
                            lblSyncing.Text = "Syncing Payroll Wage Items: (" + SyncCnt + " of " + Count + ")";
                            lblSyncing.Update();
                            // A positive returned id means the item was accepted, and the id is
                            // kept in taskIds.
                            var id = SendPayrollItemWageToEZ(WageRet, 5);
                            if (Convert.ToInt32(id) > 0)
                            {
                                lblSuccess.Text = WageRet.Name.GetValue() + " synced successfully";
                                taskIds.Add(Convert.ToInt32(id));
                            }
                            else
                            {
                                lblSuccess.Text = "Error in syncing " + WageRet.Name.GetValue();
                            }
                            lblSuccess.Update();
                            pbSyncProgressBar.PerformStep();
                            SyncCnt++;
                        }
                        // The last name on this page becomes FromName for the next request.
                        lastName = WageRetList.GetAt(WageRetList.Count - 1).Name.GetValue();

                    }
                    PayrollItemWageQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);
                    responseSet = sessionManager.DoRequests(requestSet);
                    WageResponse = responseSet.ResponseList.GetAt(0);
                    WageRetList = WageResponse.Detail as IPayrollItemWageRetList;
                    start = 1;
                    // A failed page's status message is sent as a "tasks" error, and the loop
                    // condition then ends paging.
                    if (WageResponse == null || WageResponse.StatusCode != 0)
                    {
                        SendErrorToEZ("tasks", WageResponse.StatusMessage);
                    }
                }
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
                lblSuccess.Update();
                lblSyncing.Update();
                lblSyncNumber.Update();
                // endTaskSession is false after paging, unlike the early return above, which sets
                // it true.
                endTaskSession = false;
            }
            catch (Exception e)
            {
                // Any exception ends the sync and is logged under "tasks"; the labels and progress
                // bar are not reset on this path.
                logExceptions(e, "tasks");
            }

        }
    }
}

/*
 * Sends QuickBooks Other Name entries modified after the stored employee last-sync time to the web
 * service. It reads EmployeeLastSyncDate from objHome and runs one unpaged query only to count the
 * newer entries, returning early when there are none. It then adds MaxReturned and a name range to
 * the same request and queries page by page in name order. Each newer entry goes through
 * SendOtherNameToEZ, and every positive returned id is added to empId.
 */
using System;
using System.Deployment.Application;
using System.Windows.Forms;
using Newtonsoft.Json;
using Interop.QBFC13;
using System.Web;
using JalveDor.Data;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region onSyncOtherNames
        private void SyncOtherNames()
        {
            lblSyncing.Text = "Syncing Other Names: ";

            lblSyncing.Update();
            if (log) updateData(APIUrl.logErrorFile, "OtherName:Home company call for user:" + userId);
            getHomeCompanyInfo();
            // With Minimum and Value at 1 and Maximum later set to the count, the bar fills one
            // step early: with 5 records it is full after 4 steps, and the fifth step leaves it at
            // 5.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;

            int totalRecords = 0;
            int i = 1;

            bool repeater = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                // The same request set and query object serve every call. Later steps only add
                // filters, so the status and date filters set below stay on every page.
                IOtherNameQuery otherNameQueryRq = requestSet.AppendOtherNameQueryRq();

                /// <summary>
                /// Check to see if initial Sync, sync all Other Name.
                /// </summary>
                if (objHome["EmployeeLastSyncDate"] == null || objHome["EmployeeLastSyncDate"] == "")
                {
                    otherNameQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    otherNameQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 1, 1), true);
                    otherNameQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);

                }
                else
                {
                    // Later syncs ask for inactive entries too, so an entry made inactive since
                    // the last sync is also returned.
                    otherNameQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    otherNameQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(objHome["EmployeeLastSyncDate"]), true);
                    otherNameQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }

                if (log) updateData(APIUrl.logErrorFile, "OtherName:Addded Filter for user:" + userId);

                IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestSet);
                IResponse responseList = responseMsgSet.ResponseList.GetAt(0);
                IOtherNameRetList otherNames = responseList.Detail as IOtherNameRetList;

                if (log) updateData(APIUrl.logErrorFile, "OtherName:Got Response for user:" + userId);
                // otherNames is null when the detail is not an Other Name list, as when the query
                // finds nothing, so the method returns with nothing sent.
                if (otherNames == null)
                {
                    return;
                }

                if (responseList.StatusCode == 0) // response-status code = 0 means everthing was okay
                {
                    if (responseList != null)
                    {
                        if (otherNames.Count > 0)
                        {
                            for (int b = 0; b < otherNames.Count; b++)
                            {
                                IOtherNameRet otherName = otherNames.GetAt(b);

                                //Check by timestamps
                                TimeSpan subtract = Convert.ToDateTime(objHome["EmployeeLastSyncDate"] == "" ? null : objHome["EmployeeLastSyncDate"]) - otherName.TimeModified.GetValue();
                                // An empty stored date becomes null, which Convert.ToDateTime
                                // turns into DateTime.MinValue, so on a first sync every entry
                                // counts. Otherwise, an entry modified 10 seconds after the
                                // last-sync time gives -10 and "False" and is counted. One
                                // modified exactly at that time gives 0 and "True" and is skipped.
                                string shouldSync = (subtract.TotalSeconds >= 0).ToString();

                                if (shouldSync == "False")
                                {
                                    totalRecords = totalRecords + 1;
                                }
                            }
                        }
                    }
                }
                if (totalRecords == 0)
                    return;

                if (updateFullSync)
                {
                    updateData(APIUrl.updateSyncStatus, "{\"count\":\"" + totalRecords + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}");

                }

                // "!" sorts ahead of digits and letters, so the first page starts at the beginning
                // of the name order.
                String fromName = "!";
                otherNameQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(maxRecords);
                otherNameQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);

                responseMsgSet = sessionManager.DoRequests(requestSet);
                responseList = responseMsgSet.ResponseList.GetAt(0);
                otherNames = responseList.Detail as IOtherNameRetList;
                // Start index into each page: 0 for the first and 1 afterwards. The next page
                // starts from the last name already seen, and the range includes it. With
                // maxRecords 3, pages A,B,C then C,D,E: skipping index 0 keeps C from being sent
                // twice.
                int d = 0;
                if (log) updateData(APIUrl.logErrorFile, "OtherName:SEnd Other name for user:" + userId);
                while (responseList.StatusCode == 0 && responseList != null && otherNames.Count > 0 && repeater)
                {
                    // A page shorter than maxRecords must be the last one, so the loop ends after
                    // it.
                    if (otherNames.Count < maxRecords)
                        repeater = false;

                    pbSyncProgressBar.Maximum = totalRecords;

                    if (otherNames.Count != 0) // response-otherNames.Count returns zero is employess property is empty
                    {

                        for (int c = d; c <= otherNames.Count - 1; c++)
                        {
                            IOtherNameRet otherName = otherNames.GetAt(c);

                            //Check by timestamps
                            TimeSpan subtract = Convert.ToDateTime(objHome["EmployeeLastSyncDate"] == "" ? null : objHome["EmployeeLastSyncDate"]) - otherName.TimeModified.GetValue();
                            string shouldSync = (subtract.TotalSeconds >= 0).ToString();

                            // Older entries are skipped without advancing i or the progress bar,
                            // but they still supply the page's last name.
                            if (shouldSync == "False")
                            {
                                lblSyncing.Text = "Syncing Other Names: (" + i + " of " + totalRecords + ")";
                                lblSyncing.Update();
                                string dbErr = SendOtherNameToEZ(otherName);
                                // The reply must be an integer string. A positive value is kept in
                                // empId, and zero or less (null converts to 0) is shown as an
                                // error. Non-numeric text throws and ends the whole sync in the
                                // catch.
                                if (Convert.ToInt32(dbErr) > 0)
                                {
                                    lblSuccess.Text = otherName.Name.GetValue() + " synced successfully";
                                    empId.Add(Convert.ToInt32(dbErr));

                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + otherName.Name.GetValue();

                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                i++;
                            }



                        }
                        fromName = otherNames.GetAt(otherNames.Count - 1).Name.GetValue();
                    }
                    otherNameQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);

                    responseMsgSet = sessionManager.DoRequests(requestSet);
                    responseList = responseMsgSet.ResponseList.GetAt(0);
                    otherNames = responseList.Detail as IOtherNameRetList;

                    d = 1;
                    // A failed follow-up request is reported, and since its status is not 0 the
                    // loop then ends.
                    if ((responseList == null) || (responseList.StatusCode != 0))
                    {
                        SendErrorToEZ("employees", responseList.StatusMessage);
                    }
                }

                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;

            }
            catch (Exception e2)
            {
                logExceptions(e2, "employees");
            }
        }
        #endregion
    }
}

/*
 * Pulls employee records from QuickBooks through a QBFC session and passes each changed one to
 * SendEmployeeToEZ, showing progress in the form's labels and progress bar. A first query counts
 * the employees modified since the stored last-sync date, or all active employees when there is no
 * date or `empty` is set. That count is posted as sync status. A second pass reuses the same
 * request with paging by name, fetching up to maxRecords names per call until a short page
 * arrives. The last-sync date advances only when no send failed, and other names are synced
 * afterwards when the home company setting asks for it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Interop.QBFC13;
using JalveDor.Data;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Web;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region Employee
        private void SyncEmployee_Click()
        {
            lblSyncing.Text = "Syncing " + strEmp + ": ";
            lblSyncing.Update();
            if (log)
                updateData(APIUrl.logErrorFile, "Employee:Home company call for user:" + userId);
            getHomeCompanyInfo();
            // objHome is filled by getHomeCompanyInfo, so that call must come before any setting
            // is read from it.
            Boolean syncOtherNamesFromQB = Convert.ToBoolean(objHome["SyncOtherNamesfromQB"]);
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int iRecords = 0;
            int u = 1;
            Boolean flag = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                // roeContinue lets the request set keep going after an error instead of stopping.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IEmployeeQuery EmployeeQueryRq = requestSet.AppendEmployeeQueryRq();

                // An empty stored value means there has been no previous sync and is treated as
                // null.
                dynamic lastSyncDate = objHome["EmployeeLastSyncDate"] == "" ? null : objHome["EmployeeLastSyncDate"];
                // Taken before querying and used both as the query's upper bound and as the new
                // last-sync time, so anything modified after this moment is picked up by the next
                // sync.
                DateTime syncStart = DateTime.Now;
                bool failed = false;
                // A full sync takes only active employees from a fixed early date; an incremental
                // sync uses asAll, so employees made inactive since the last sync are returned
                // too.
                if (lastSyncDate == null || empty)
                {
                    EmployeeQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    EmployeeQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 1, 1), true);
                    EmployeeQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(syncStart, true);
                }
                else
                {
                    EmployeeQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    EmployeeQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(lastSyncDate), true);
                    EmployeeQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(syncStart, true);
                }

                if (log)
                    updateData(APIUrl.logErrorFile, "Employee:Added filters for user:" + userId);

                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse response = responseSet.ResponseList.GetAt(0);
                IEmployeeRetList EmployeeRetList = response.Detail as IEmployeeRetList;
                if (log)
                    updateData(APIUrl.logErrorFile, "Employee:Got Response for user:" + userId);
                // With no employee list in the response, the counts are reported as zero and the
                // method returns before paging.
                if (EmployeeRetList == null)
                {
                    if (syncOtherNamesFromQB)
                    {
                        noEmployees = true;
                        SyncOtherNames();
                    }

                    if (updateSyncStatus)
                    {
                        string Updaterecord = "{\"count\":\"" + iRecords + "\",\"entity\":\"e\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, Updaterecord);
                    }

                    if (updateFullSync)
                    {
                        // The full-sync status sends -1 instead of 0 when nothing was found.
                        string Updaterecord = "{\"count\":\"" + (iRecords == 0 ? -1 : iRecords) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, Updaterecord);
                    }

                    return;
                }
                if (response.StatusCode == 0 && response != null && EmployeeRetList.Count > 0)
                {
                    for (int index = 0; index < EmployeeRetList.Count; index++)
                    {
                        IEmployeeRet EmployeeRet = EmployeeRetList.GetAt(index);
                        // FromModifiedDate is inclusive, so this check keeps only records modified
                        // strictly after the last sync. For example, last sync 10:00:00 and
                        // modified 10:00:05 gives -5 seconds, and the record is counted.
                        if (Convert.ToDateTime(lastSyncDate).Subtract(EmployeeRet.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            iRecords++;
                        }
                    }
                }

                if (updateSyncStatus)
                {
                    string Updaterecord = "{\"count\":\"" + iRecords + "\",\"entity\":\"e\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, Updaterecord);
                }

                if (updateFullSync)
                {
                    string Updaterecord = "{\"count\":\"" + (iRecords == 0 ? -1 : iRecords) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, Updaterecord);
                }

                // When nothing changed, paging and the last-sync update are skipped.
                if (iRecords == 0)
                {
                    if (syncOtherNamesFromQB)
                    {
                        noEmployees = true;
                        SyncOtherNames();
                    }

                    return;
                }

                string strFrom = "!";

                // The same request object is reused, so the status and date filters still apply;
                // only paging by name is added.
                EmployeeQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(maxRecords);
                EmployeeQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(strFrom);

                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                EmployeeRetList = response.Detail as IEmployeeRetList;

                int start = 0;
                if (log)
                    updateData(APIUrl.logErrorFile, "Employee:Send Employees for user:" + userId);
                // The loop ends after a page shorter than maxRecords (flag set false) or on an
                // empty or failed response.
                while (response.StatusCode == 0 && response != null && EmployeeRetList.Count > 0 && flag == true)
                {
                    if (EmployeeRetList.Count < maxRecords)
                        flag = false;
                    pbSyncProgressBar.Maximum = iRecords;
                    if (EmployeeRetList.Count != 0)
                    {
                        // From the second page on, start is 1, because FromName is inclusive and
                        // each page begins with the previous page's last name; skipping index 0
                        // avoids sending that employee twice.
                        for (int i = start; i <= EmployeeRetList.Count - 1; i++)
                        {
                            IEmployeeRet EmployeeRet = EmployeeRetList.GetAt(i);
                            // This is the same filter used for counting, so u matches the count
                            // shown in the label.
                            if (Convert.ToDateTime(lastSyncDate).Subtract(EmployeeRet.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {
                                lblSyncing.Text = "Syncing " + strEmp + ": (" + u + " of " + iRecords + ")";
                                lblSyncing.Update();
                                String id = SendEmployeeToEZ(EmployeeRet);
                                // The returned id is parsed as an integer; a positive value counts
                                // as success and is recorded in empId.
                                if (Convert.ToInt32(id) > 0)
                                {
                                    lblSuccess.Text = EmployeeRet.Name.GetValue() + " synced successfully";
                                    empId.Add(Convert.ToInt32(id));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + EmployeeRet.Name.GetValue();
                                    failed = true;
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();

                                u++;
                            }
                        }
                        // The last name on this page becomes the starting name for the next
                        // request.
                        strFrom = EmployeeRetList.GetAt(EmployeeRetList.Count - 1).Name.GetValue();
                    }
                    EmployeeQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(strFrom);
                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    EmployeeRetList = response.Detail as IEmployeeRetList;
                    start = 1;
                    if (response == null || response.StatusCode != 0)
                    {
                        // A non-zero status is reported here, and the loop condition then ends the
                        // loop.
                        SendErrorToEZ("employees", response.StatusMessage);
                    }
                }
                // The date is written as year-month-day and hour/minute without zero padding, and
                // seconds are dropped.
                if (!failed)
                    updateData(APIUrl.updateLastSyncDate, "employee*" + userId + "*" + syncStart.Year + "-" + syncStart.Month + "-" + syncStart.Day + "*" + syncStart.Hour + "/" + syncStart.Minute);
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
                // When employees were found, noEmployees is left unchanged before SyncOtherNames
                // runs.
                if (syncOtherNamesFromQB)
                {
                    SyncOtherNames();
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged with the entity name and not rethrown, so the label and
                // progress bar reset above is skipped.
                logExceptions(e, "employees");
            }


        }
        #endregion
    }
}

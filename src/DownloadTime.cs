/*
 * Downloads timesheets from the web service and adds each one to QuickBooks as a time tracking
 * transaction, showing progress in the form's labels and progress bar. The JSON reply of
 * updateData is deserialized into TimeSheet objects. beginSession runs once, and then each
 * timesheet gets its own request set holding a single add. A successful add has its TxnID and
 * EditSequence posted back through updateTime; a failed one goes to SendErrorToEZ and the loop
 * moves on. Any exception abandons the remaining timesheets and goes to logExceptions.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Interop.QBFC13;
using JalveDor.Data;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        private void btnDownTime_Click()
        {
            // The bar starts empty with a step of 1. Its Maximum is set to the count later, so one
            // PerformStep per timesheet fills it, e.g. 4 steps for 4 timesheets.
            pbSyncProgressBar.Minimum = 0;
            pbSyncProgressBar.Value = 0;
            pbSyncProgressBar.Step = 1;
            getHomeCompanyInfo();
            if (log) updateData(APIUrl.logErrorFile, "Timesheet:Download started for user:" + userId);
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                string timeData = updateData(APIUrl.getTime, "{\"UserId\":\"" + userId + "\",\"DownloadAll\":\"" + downloadAll + "\"}");
                //if timesheet data is there then show the progress bar
                if (timeData == null || timeData == "" || timeData == "[]" || timeData == "null") { return; }
                // Reached only for a non-empty reply, so the form shows nothing when there is
                // nothing to download. A reply that is not a JSON array of timesheets throws here
                // and ends in the catch.
                List<TimeSheet> listTime = js.Deserialize<List<TimeSheet>>(timeData);
                pbSyncProgressBar.Visible = true;
                if (updateSyncStatus)
                {
                    string syncData = "{\"count\":\"" + listTime.Count + "\",\"entity\":\"dt\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncData);
                }
                pbSyncProgressBar.Maximum = listTime.Count;
                beginSession();
                // One-based position for the "x of N" label, e.g. the third of five timesheets
                // shows "3 of 5".
                int x = 0;
                foreach (TimeSheet timeSheet in listTime)
                {
                    x = x + 1;
                    // Kept in a form field, so if an exception leaves the loop it still holds the
                    // ID of the timesheet being processed.
                    errTimeId = timeSheet.TimeSheetID;
                    lblSyncing.Text = "Downloading Timesheet: ";
                    // The loop runs on the UI thread without returning to the message loop, so
                    // Update forces each label to repaint at once.
                    lblSyncing.Update();
                    lblSyncNumber.Text = x + " of " + listTime.Count;
                    lblSyncNumber.Left = 150;
                    lblSyncNumber.Update();
                    lblSuccess.Text = "Downloading timesheet for " + timeSheet.EmployeeFullName;
                    lblSuccess.Update();

                    // A fresh request set for each timesheet means the response list holds only
                    // this add's response, which is why item 0 is read below.
                    requestSet = getLatestMsgSetRequest(sessionManager);
                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    ITimeTrackingAdd timeTrackingAdd = requestSet.AppendTimeTrackingAddRq();
                    timeTrackingAdd.TxnDate.SetValue(timeSheet.ActivityDate);
                    timeTrackingAdd.EntityRef.FullName.SetValue(timeSheet.EmployeeFullName);
                    // Customer and billable status are set only together; a timesheet without a
                    // project is added with neither.
                    if (!string.IsNullOrEmpty(timeSheet.ProjectFullName))
                    {
                        timeTrackingAdd.CustomerRef.FullName.SetValue(timeSheet.ProjectFullName);
                        if (timeSheet.Billable)
                            timeTrackingAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                        else
                            timeTrackingAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                    }
                    if (!string.IsNullOrEmpty(timeSheet.TaskName))
                        timeTrackingAdd.ItemServiceRef.FullName.SetValue(timeSheet.TaskName);
                    // Seconds are always 0 and the duration is never negative, so 2 hours 30
                    // minutes becomes 2:30:00.
                    timeTrackingAdd.Duration.SetValue((short)timeSheet.Hours, (short)timeSheet.Minutes, 0, false);
                    if (!string.IsNullOrEmpty(timeSheet.ClassFullName))
                        timeTrackingAdd.ClassRef.FullName.SetValue(timeSheet.ClassFullName);
                    if (!string.IsNullOrEmpty(timeSheet.PayrollItemName))
                        timeTrackingAdd.PayrollItemWageRef.FullName.SetValue(timeSheet.PayrollItemName);
                    if (!string.IsNullOrEmpty(timeSheet.Notes))
                        timeTrackingAdd.Notes.SetValue(timeSheet.Notes);

                    IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                    IResponse response = responseSet.ResponseList.GetAt(0);
                    // Only status 0 counts as success; any other code, including a warning, takes
                    // the error branch.
                    if (response.StatusCode == 0)
                    {
                        ITimeTrackingRet timeTrackingRet = response.Detail as ITimeTrackingRet;
                        string updateJson = "{\"TimeSheetID\":\"" + timeSheet.TimeSheetID + "\",\"QBTxnID\":\"" + timeTrackingRet.TxnID.GetValue() + "\",\"QBEditSequence\":\"" + timeTrackingRet.EditSequence.GetValue() + "\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateTime, updateJson);
                        lblSuccess.Text = "Download Successful";
                        // A form-level counter that is not reset here, so it adds up across calls.
                        timeSheetDownLoaded++;
                    }
                    else
                    {
                        SendErrorToEZ("timesheets", response.StatusMessage);
                        lblSuccess.Text = "Error in Downloading";
                    }
                    lblSuccess.Update();
                    pbSyncProgressBar.PerformStep();
                    pbSyncProgressBar.Refresh();
                }
                // Clearing the labels and hiding the bar happen only after every timesheet was
                // processed; after an exception they keep their last values.
                lblSuccess.Text = "";
                lblSuccess.Update();
                lblSyncing.Text = "";
                lblSyncing.Update();
                lblSyncNumber.Text = "";
                lblSyncNumber.Update();
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception e)
            {
                logExceptions(e, "timesheets");
            }
        }
    }
}

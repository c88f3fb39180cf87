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
        private void syncPayrollWageItems()
        {
            pbSyncProgressBar.Visible = true;

            lblSyncing.Text = "Syncing: ";
            lblSyncing.Update();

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
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IPayrollItemWageQuery PayrollItemWageQuery = requestSet.AppendPayrollItemWageQueryRq();
                dynamic ExTime = objHome["TaskLastSyncDate"];
                if (ExTime == null || empty)
                {
                    PayrollItemWageQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    PayrollItemWageQuery.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 01), true);
                    PayrollItemWageQuery.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                {
                    PayrollItemWageQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    PayrollItemWageQuery.ORListQuery.ListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(ExTime), true);
                    PayrollItemWageQuery.ORListQuery.ListFilter.ToModifiedDate.SetValue(Convert.ToDateTime(DateTime.Now), true);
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
                    for (int SubtemCc = 0; SubtemCc < WageRetList.Count; SubtemCc++)
                    {
                        IPayrollItemWageRet WageRet = WageRetList.GetAt(SubtemCc);
                        var dt = Convert.ToDateTime(ExTime).Subtract(WageRet.TimeModified.GetValue()).TotalSeconds;
                        if (dt < 0 || empty) //For Full Time Sync and -ve value of Sec if old Sync Date
                        {
                            Count++;
                        }
                    }
                }
                if (updateSyncStatus)
                {
                    String syncDownload = "{\"count\":\"" + Count + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncDownload);
                }

                if (updateFullSync)
                {
                    String syncDownload = "{\"count\":\"" + Count + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncDownload);
                }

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

                PayrollItemWageQuery.ORListQuery.ListFilter.MaxReturned.SetValue(maxRecords);
                PayrollItemWageQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);
                responseSet = sessionManager.DoRequests(requestSet);
                WageResponse = responseSet.ResponseList.GetAt(0);
                WageRetList = WageResponse.Detail as IPayrollItemWageRetList;
                int op = 0;
                if (log)
                    updateData(APIUrl.logErrorFile, "PayrollWage:Send for user:" + userId);
                while (WageResponse.StatusCode == 0 && WageResponse != null && WageRetList.Count > 0 && morewageitems)
                {
                    if (WageRetList.Count < maxRecords)
                        morewageitems = false;
                    pbSyncProgressBar.Maximum = Count;
                    if (WageRetList.Count != 0)
                    {
                        for (int schedremRet = op; schedremRet <= WageRetList.Count - 1; schedremRet++)
                        {
                            IPayrollItemWageRet WageRet = WageRetList.GetAt(schedremRet);
                            lblSyncing.Text = "Syncing Payroll Wage Items: (" + SyncCnt + " of " + Count + ")";
                            lblSyncing.Update();
                            var sendPayrollItemWageError = SendPayrollItemWageToEZ(WageRet, 5);
                            if (Convert.ToInt32(sendPayrollItemWageError) > 0)
                            {
                                lblSuccess.Text = WageRet.Name.GetValue() + " synced successfully";
                                taskIds.Add(Convert.ToInt32(sendPayrollItemWageError));
                            }
                            else
                            {
                                lblSuccess.Text = "Error in syncing " + WageRet.Name.GetValue();
                            }
                            lblSuccess.Update();
                            pbSyncProgressBar.PerformStep();
                            SyncCnt++;
                        }
                        lastName = WageRetList.GetAt(WageRetList.Count - 1).Name.GetValue();

                    }
                    PayrollItemWageQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);
                    responseSet = sessionManager.DoRequests(requestSet);
                    WageResponse = responseSet.ResponseList.GetAt(0);
                    WageRetList = WageResponse.Detail as IPayrollItemWageRetList;
                    op = 1;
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
                endTaskSession = false;
            }
            catch (Exception e)
            {
                logExceptions(e, "tasks");
            }

        }
    }
}

/*
 * Pulls QuickBooks classes through QBFC and sends them one by one to a remote service, showing
 * progress on the form's labels and progress bar. The method reads the home company's
 * ClassesLastSyncDate and queries classes modified since then. It counts the newer ones and
 * reports that count as sync status. It then re-sends the same request in pages ordered by name,
 * sending each qualifying class and retrying once after syncing the parent when the service
 * answers -2. Form state such as sessionManager, requestSet, objHome, empty and classIds is shared
 * with other members.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Interop.QBFC13;
using System.Web;
using System.Web.UI;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JalveDor.Data;
using Newtonsoft.Json.Serialization;
using Microsoft.Win32;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Any exception thrown during the run is caught and passed to logExceptions under
        /// "classes", so callers get no failure signal.
        /// </summary>
        void SyncClasses_Click()
        {

            lblSyncing.Text = "Syncing " + strClasses + ": ";
            lblSyncing.Update();
            if (log == true)
                updateData(APIUrl.logErrorFile, "Classes:Home company call for user:" + userId);
            // Must run before objHome is read below for ClassesLastSyncDate.
            getHomeCompanyInfo();
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int totalCount = 0;
            int currentRecord = 1;
            Boolean next = true;
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                IClassQuery classQueryRq = requestSet.AppendClassQueryRq();
                dynamic lastSyncDate = objHome["ClassesLastSyncDate"];
                // With no stored date, or when empty is set, every active class modified from 1990
                // onward is requested. Otherwise all classes, inactive ones included, modified
                // since the stored date are requested.
                if (lastSyncDate == null || empty)
                {
                    classQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    classQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 1, 1), true);
                    classQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                {
                    classQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    classQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(lastSyncDate), true);
                    classQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                if (log == true)
                    updateData(APIUrl.logErrorFile, "Classes:FilterAdded for user:" + userId);
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse response = responseSet.ResponseList.GetAt(0);
                IClassRetList retList = response.Detail as IClassRetList;
                if (log == true)
                    updateData(APIUrl.logErrorFile, "Classes:Got response for user:" + userId);
                // When the response detail is not a class list, zero counts are still reported and
                // the method stops. The full-sync entry sends -1 instead of 0, so a totalCount of
                // 0 posts "count":"-1".
                if (retList == null)
                {
                    if (updateSyncStatus == true)
                    {
                        String updateClasses = "{\"count\":\"" + totalCount + "\",\"entity\":\"c\",\"userId\":\"" + userId + "\"}";

                        updateData(APIUrl.updateSyncStatus, updateClasses);
                    }
                    if (updateFullSync == true)
                    {
                        String updateClasses = "{\"count\":\"" + (totalCount == 0 ? -1 : totalCount) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";

                        updateData(APIUrl.updateSyncStatus, updateClasses);
                    }
                    return;
                }
                // This first pass only counts. A class counts when its TimeModified is later than
                // lastSyncDate, giving a negative difference, or when empty is set. For example, a
                // last sync at 10:00 and a change at 10:05 give -300 seconds, so the class is
                // counted, while a change at exactly 10:00 gives 0 and is skipped.
                if (response.StatusCode == 0 && response != null && retList.Count > 0)
                {
                    for (int i = 0; i < retList.Count; i++)
                    {
                        IClassRet Class = retList.GetAt(i);
                        if (Convert.ToDateTime(lastSyncDate).Subtract(Class.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            totalCount++;
                        }
                    }
                }
                if (updateSyncStatus == true)
                {
                    String updateClasses = "{\"count\":\"" + totalCount + "\",\"entity\":\"c\",\"userId\":\"" + userId + "\"}";

                    updateData(APIUrl.updateSyncStatus, updateClasses);
                }
                if (updateFullSync == true)
                {
                    String updateClasses = "{\"count\":\"" + (totalCount == 0 ? -1 : totalCount) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";

                    updateData(APIUrl.updateSyncStatus, updateClasses);
                }
                // With nothing to send, the method returns here and the stored last sync date
                // stays unchanged.
                if (totalCount == 0)
                {
                    return;
                }
                // The same request is reused with MaxReturned and a name range starting at "!", so
                // results arrive in pages of at most maxRecords ordered by name.
                string fromName = "!";
                classQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(maxRecords);
                classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                retList = response.Detail as IClassRetList;
                int j = 0;
                if (log == true)
                    updateData(APIUrl.logErrorFile, "Classes:Send classes for user:" + userId);
                // next turns false once a page holds fewer than maxRecords entries, which makes
                // that page the last one.
                while (response.StatusCode == 0 && response != null && retList.Count > 0 && next == true)
                {
                    if (retList.Count < maxRecords) next = false;
                    pbSyncProgressBar.Maximum = totalCount;
                    if (retList.Count != 0)
                    {
                        // j is 0 on the first page and 1 afterwards. Each later page starts at the
                        // previous page's last full name and returns that class again, so index 0
                        // is skipped to avoid sending it twice.
                        for (int i = j; i <= retList.Count - 1; i++)
                        {
                            IClassRet Class = retList.GetAt(i);
                            if (Convert.ToDateTime(lastSyncDate).Subtract(Class.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {
                                lblSyncing.Text = "Syncing " + strClasses + ": (" + currentRecord + " of " + totalCount + ")";
                                lblSyncing.Update();
                                String retLast;
                                int retryCounter = 0;
                                // A -2 answer on the first attempt syncs the parent class by full
                                // name and retries once. Any other answer, or a second -2, leaves
                                // the loop.
                                do
                                {
                                    retLast = SendClassToEZ(Class);
                                    if (Convert.ToInt32(retLast) == -2 && retryCounter == 0)
                                    {
                                        if (Class.ParentRef != null) syncParentClass(Class.ParentRef.FullName.GetValue());
                                        retryCounter++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                } while (true);
                                // Only a positive return value counts as success, and it is stored
                                // in classIds as the class's id.
                                if (Convert.ToInt32(retLast) > 0)
                                {
                                    retryCounter = 0;
                                    lblSuccess.Text = Class.Name.GetValue() + " synced successfully";
                                    classIds.Add(Convert.ToInt32(retLast));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + Class.Name.GetValue();
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                currentRecord++;
                            }

                        }
                        // The last full name on this page becomes FromName for the next request.
                        fromName = retList.GetAt(retList.Count - 1).FullName.GetValue();
                    }
                    classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(fromName);
                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    retList = response.Detail as IClassRetList;
                    j = 1;
                    // A failing page is reported through SendErrorToEZ. The while condition then
                    // ends the loop because the status is non-zero.
                    if (response == null || response.StatusCode != 0)
                    {
                        SendErrorToEZ("classes", response.StatusMessage);
                    }

                }
                // Records the new last sync date as class*userId*year-month-day*hour/minute, with
                // no zero padding on any part.
                updateData(APIUrl.updateLastSyncDate, "class*" + userId + "*" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "*" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute);
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception e)
            {
                logExceptions(e, "classes");
            }
        }
    }
}

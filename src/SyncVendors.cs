/*
 * Syncs vendors from a QBFC session to a remote service in two passes over one vendor query. The
 * first pass counts vendors changed since the last sync date read from objHome and reports that
 * count through updateSyncStatus. The second pass reruns the same request object, paged by name
 * range and MaxReturned, and sends each changed vendor with SendVendorToEZ while updating labels
 * and the progress bar. The method then posts a new last sync date. It shares form fields such as
 * requestSet, sessionManager, objHome and vendIds, and it needs beginSession before any request is
 * built.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Interop.QBFC13;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
namespace JalveDor
{
    public partial class Form1
    {
        private void SyncVendors_Click()
        {
            lblSyncing.Text = "Syncing " + strVen + ": ";
            lblSyncing.Update();
            if (log)
                updateData(Data.APIUrl.logErrorFile, "Vendor:Home company call for user:" + userId);
            getHomeCompanyInfo();
            // idx starts at 1 to match the bar's Minimum and shows the position of the vendor
            // being sent, as in "(3 of 12)".
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int cnt = 0;
            int idx = 1;
            // Cleared once a page comes back shorter than maxRecords, which ends the paging loop
            // after that page is handled.
            bool break_cond = true;
            try
            {
                // The session must be open before getLatestMsgSetRequest and DoRequests use
                // sessionManager.
                beginSession();
                // Set up the request

                requestSet = getLatestMsgSetRequest(sessionManager);

                // The set holds a single query, so this only lets the response carry an error
                // status instead of stopping the set.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;

                IVendorQuery vendorQueryRq = requestSet.AppendVendorQueryRq();

                //Get Latest Vendor Last Sync Date
                dynamic vendorLastSync = objHome["VendorLastSyncDate"];

                // A null or empty last sync date means a first sync: only active vendors changed
                // since 1990 are requested.
                if (vendorLastSync == null || vendorLastSync == "")
                {
                    //Filter work for initial sync
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.FromModifiedDate.SetValue(new DateTime(1990, 1, 1), true);
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                else
                {
                    // An incremental sync asks for all statuses, so vendors made inactive since
                    // the last sync are also picked up.
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(vendorLastSync), true);
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                }
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "Vendor:Filter added for user:" + userId);

                // Do the request and check to make sure it worked
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                // Only one request was appended, so its response is always at index 0.
                IResponse response = responseSet.ResponseList.GetAt(0);
                IVendorRetList responseList = response.Detail as IVendorRetList;
                // Detail is null when the query returns no vendor list. The count is still
                // reported, as 0 or as -1 for the full sync status, before returning.
                if (responseList == null)
                {
                    if (updateSyncStatus)
                    {
                        var statusData = "{\"count\":\"" + cnt  + "\",\"entity\":\"v\",\"userId\":\"" + userId + "\"}";
                        updateData(Data.APIUrl.updateSyncStatus, statusData);
                    }

                    if (updateFullSync)
                    {
                        // The full sync status sends -1 instead of 0. For example, cnt 0 gives
                        // "-1" and cnt 5 gives "5".
                        var statusData = "{\"count\":\"" + (cnt == 0 ? -1 : cnt) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                        updateData(Data.APIUrl.updateSyncStatus, statusData);
                    }

                    return;
                }

                if (response.StatusCode == 0 && response != null && responseList.Count > 0)
                {
                    for (int i = 0; i < responseList.Count; i++)
                    {
                        //Get all items from list
                        IVendorRet vendorDetailRet = responseList.GetAt(i);

                        // Only vendors modified strictly after the last sync are counted. A vendor
                        // changed one minute later gives about 0.0007 days, which is above 0,
                        // while one with the same timestamp is skipped.
                        if (vendorLastSync == null || vendorLastSync == "" || vendorDetailRet.TimeModified.GetValue().Subtract(Convert.ToDateTime(vendorLastSync)).TotalDays > 0)
                        {
                            cnt += 1;
                        }
                    }

                }

                if (log)
                    updateData(Data.APIUrl.logErrorFile, "Vendor:Got response for user:" + userId);

                if (updateSyncStatus)
                { 
                    var statusData = "{\"count\":\"" + cnt + "\",\"entity\":\"v\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, statusData);
                }

                if (updateFullSync)
                {
                    var statusData = "{\"count\":\"" + (cnt == 0 ? -1 : cnt) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(Data.APIUrl.updateSyncStatus, statusData);
                }


                // With nothing to send, the method returns before posting a new last sync date.
                if (cnt == 0)
                {
                    return;
                }

                //********Added to overcome issue to sync more than 1000 records--*********
                var lastName = "!";
                // The same request is reused for paging. Each page holds at most maxRecords
                // vendors, and names are read from "!" upward.
                vendorQueryRq.ORVendorListQuery.VendorListFilter.MaxReturned.SetValue(maxRecords);
                vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);
                
                // Do the request and check to make sure it worked
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                responseList = response.Detail as IVendorRetList;

                // The first page starts at index 0. Later pages start at 1 because their first
                // record has the name the page started from, which was the last record of the
                // previous page.
                int i1 = 0;
                if (log)
                    updateData(Data.APIUrl.logErrorFile, "Vendor:Send response for user:" + userId);

                while (response.StatusCode == 0 && response != null && responseList.Count > 0 && break_cond)
                {

                    // For example, with maxRecords 500, a page of 320 is treated as the last one.
                    if (responseList.Count < maxRecords)
                        break_cond = false;

                    // The maximum is the changed-vendor count, so the bar steps only for vendors
                    // that are actually sent.
                    pbSyncProgressBar.Maximum = cnt;

                    if (responseList.Count != 0)
                    {
                        for (int i = i1; i <= responseList.Count - 1; i++)
                        {
                            //Get all items from list
                            IVendorRet vendorDetailRet = responseList.GetAt(i);
                            // This uses the same test as the counting pass, so idx stays within
                            // cnt.
                            if (vendorLastSync == null || vendorLastSync == "" || vendorDetailRet.TimeModified.GetValue().Subtract(Convert.ToDateTime(vendorLastSync)).TotalDays > 0)
                            {
                                lblSyncing.Text = "Syncing " + strVen + ": (" + idx + " of " + cnt + ")";
                                lblSyncing.Update();
                                //Build JSON request
                                var id = SendVendorToEZ(vendorDetailRet);

                                // A positive id from SendVendorToEZ counts as success, and that id
                                // is kept in vendIds.
                                if (Convert.ToInt32(id) > 0)
                                {
                                    lblSuccess.Text = vendorDetailRet.Name.GetValue() + " synced successfully";
                                    vendIds.Add(Convert.ToInt32(id));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + vendorDetailRet.Name.GetValue();
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                idx += 1;
                            }
                        }

                        // The next page starts from the last name on this page, whether or not
                        // that vendor was sent.
                        lastName = responseList.GetAt(responseList.Count - 1).Name.GetValue();
                    }
                    vendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(lastName);

                    // Do the request and check to make sure it worked
                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    responseList = response.Detail as IVendorRetList;
                    i1 = 1;
                    // An error status is only reported here. The loop condition then stops paging
                    // because StatusCode is no longer 0.
                    if (response == null || response.StatusCode != 0)
                    {
                        //Log error response
                        SendErrorToEZ("vendors", response.StatusMessage);
                    }
                }

                //Update last sync value
                updateData(Data.APIUrl.updateLastSyncDate, "vendor*" + userId + "*" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "*" + DateTime.Now.Hour + "/" + DateTime.Now.Minute);
                
                
                // The progress labels are cleared and the bar is hidden only after the whole sync
                // has finished.
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception ex)
            {
                // An exception at any step is logged under "vendors". If it happens before the
                // end, the last sync date is not updated.
                logExceptions(ex,"vendors");
            }
        }
    }
}

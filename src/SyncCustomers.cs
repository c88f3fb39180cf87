/*
 * Sends the user's QuickBooks customers to a remote service through one QBFC customer query that
 * is reused in two passes. The first pass runs the query unpaged, over a modified-date window
 * ending now, and counts the customers changed since the stored last sync date. That count is
 * reported to the server, and a count of zero ends the method. The second pass reruns the same
 * request page by page in name order and sends each qualifying customer one at a time, with a
 * label and a progress bar showing progress. A customer the service rejects is retried once after
 * its parent customer is synced, and the window's end time becomes the new last sync date only if
 * every send succeeded.
 */
using System;
using System.Windows.Forms;
using Interop.QBFC13;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        // This function is used to add/update customers for the specific user
        private void SyncCustomers_Click()
        {

            if (log) updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:Home company call for user:" + userId);
            getHomeCompanyInfo();
            // The progress bar starts at 1 and moves one step for each customer actually sent. Its
            // Maximum is set to the counted total once paging begins.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int counterTemp = 0;
            int i = 1;
            bool loop = true;
            lblSyncing.Text = "Syncing " + strCust + ": ";
            lblSyncing.Update();
            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                // roeContinue makes QuickBooks keep processing after an error, so failures show up
                // in each response's StatusCode instead of aborting the request set.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                ICustomerQuery CustomerQueryRq = requestSet.AppendCustomerQueryRq();

                dynamic lastSyncDate = objHome["CustomerLastSyncDate"];
                // syncStart is taken once, so the query's upper bound and the date later saved as
                // the last sync date are the same moment. A customer modified after this instant
                // is left for the next run.
                DateTime syncStart = DateTime.Now;
                bool failed = false;

                // With no stored date, or with empty set, this is a full sync of active customers
                // only. Otherwise the incremental window uses asAll, so customers made inactive
                // since the last run are sent too.
                if (lastSyncDate == null || empty)
                {
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(new DateTime(1990, 1, 1), true);//"1990-01-01"
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ToModifiedDate.SetValue(syncStart, true);
                }
                else
                {
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(lastSyncDate), true);
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ToModifiedDate.SetValue(syncStart, true);
                }
                if (log) updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:Added filters for user:" + userId);
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse response = responseSet.ResponseList.GetAt(0);

                ICustomerRetList customerRetList = response.Detail as ICustomerRetList;
                if (log) updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:Got Response user:" + userId);
                // When the response carries no customer list, both status reports still go out,
                // with zero (or -1 for the full-sync entry), and nothing is sent.
                if (null == customerRetList)
                {
                    if (updateSyncStatus)
                    {
                        string data = "{\"count\":\"" + counterTemp + "\",\"entity\":\"p\",\"userId\":\"" + userId + "\"}";
                        updateData(JalveDor.Data.APIUrl.updateSyncStatus, data);
                    }
                    if (updateFullSync)
                    {
                        string data = "{\"count\":\"" + ((counterTemp == 0) ? -1 : counterTemp) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                        updateData(JalveDor.Data.APIUrl.updateSyncStatus, data);
                    }
                    return;
                }

                // A customer counts when its TimeModified is later than lastSyncDate, or always
                // when empty is set. For example, a last sync at 10:00 and a change at 10:05 give
                // -300 seconds, so the customer is counted.
                if (response.StatusCode == 0 && null != response && customerRetList.Count > 0)
                {
                    for (int count = 0; count < customerRetList.Count; count++)
                    {
                        ICustomerRet customerRet = customerRetList.GetAt(count);

                        if (Convert.ToDateTime(lastSyncDate).Subtract(customerRet.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            counterTemp++;
                        }
                    }
                }
                if (updateSyncStatus)
                {
                    string data = "{\"count\":\"" + counterTemp + "\",\"entity\":\"p\",\"userId\":\"" + userId + "\"}";
                    updateData(JalveDor.Data.APIUrl.updateSyncStatus, data);
                }
                if (updateFullSync)
                {
                    // The full-sync report sends -1 in place of a zero count.
                    string data = "{\"count\":\"" + ((counterTemp == 0) ? -1 : counterTemp) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(JalveDor.Data.APIUrl.updateSyncStatus, data);
                }
                // Returning here skips the last sync date update, so the stored date stays as it
                // was.
                if (counterTemp == 0)
                {
                    return;
                }


                string searchString = "!";
                // The same request is now limited to maxRecords per response. FromName starts at
                // "!" and then moves forward page by page.
                CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(maxRecords);
                CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(searchString);
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
                customerRetList = response.Detail as ICustomerRetList;
                int start = 0;
                if (log) updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:SEnd Customers for user:" + userId);

                // The loop ends on an error status, on an empty page, or after a page shorter than
                // maxRecords has been handled.
                while (response.StatusCode == 0 && null != response && customerRetList.Count > 0 && loop)
                {
                    if (customerRetList.Count < maxRecords)
                        loop = false;
                    pbSyncProgressBar.Maximum = counterTemp;
                    if (customerRetList.Count != 0)
                    {
                        // start is 0 on the first page and 1 afterwards. Each later page begins at
                        // the previous page's last FullName, and the name range returns that
                        // record again. For example, with maxRecords 100, page one ends at
                        // "Smith", page two opens with "Smith", and index 0 is skipped.
                        for (int k = start; k <= customerRetList.Count - 1; k++)
                        {

                            ICustomerRet customerRet = customerRetList.GetAt(k);
                            // This is the same test as the counting pass, so the "i of
                            // counterTemp" label and the progress bar match the earlier count.
                            if (Convert.ToDateTime(lastSyncDate).Subtract(customerRet.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {
                                lblSyncing.Text = "Syncing " + strCust + ": (" + i + " of " + counterTemp + ")";
                                lblSyncing.Update();
                                int counter = 0;                                
                                string result;

                                // SendCustomerToEZ runs at most twice. A -2 on the first try
                                // triggers a sync of the parent customer, if there is one, and one
                                // more try. Any other result, or a second -2, exits. A non-numeric
                                // result makes Convert.ToInt32 throw into the outer catch, ending
                                // the whole sync.
                                while (true)
                                {                                    
                                    result = SendCustomerToEZ(customerRet);
                                    if (Convert.ToInt32(result) == -2 && counter == 0)
                                    {
                                        if (customerRet.ParentRef != null)
                                            syncParentCustomer(customerRet.ParentRef.FullName.GetValue());

                                        counter++;
                                    }
                                    else
                                        break;
                                }

                                // A positive result is kept in projId. Zero or a negative value
                                // sets failed, which stops the last sync date from being saved, so
                                // the next run covers the same window again.
                                if (Convert.ToInt32(result) > 0)
                                {
                                    counter = 0;
                                    lblSuccess.Text = customerRet.Name.GetValue() + " synced successfully";
                                    projId.Add(Convert.ToInt32(result));
                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + customerRet.Name.GetValue();
                                    failed = true;
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                i++;
                            }

                        }

                        // The next page's lower bound is this page's last record, whether or not
                        // that record qualified for sending.
                        searchString = customerRetList.GetAt(customerRetList.Count - 1).FullName.GetValue();
                    }
                    CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(searchString);

                    responseSet = sessionManager.DoRequests(requestSet);
                    response = responseSet.ResponseList.GetAt(0);
                    customerRetList = response.Detail as ICustomerRetList;
                    start = 1;
                    // An error status on a page is reported under "projects", and the while
                    // condition then stops the loop.
                    if (null == response || (response.StatusCode != 0))
                    {
                        SendErrorToEZ("projects", response.StatusMessage);
                    }
                }
                // Update the entity last synced date after a successful sync, to the time the sync asked up to
                if (!failed)
                    updateData(JalveDor.Data.APIUrl.updateLastSyncDate, "customer*" + userId + "*" + syncStart.Year + "-" + syncStart.Month + "-" + syncStart.Day + "*" + syncStart.Hour + "/" + syncStart.Minute);

                // The UI is reset only on this paged path, not on the early returns above.
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;

            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so an error during paging also leaves
                // the last sync date unchanged.
                logExceptions(e, "projects");
            }
        }

    }
}

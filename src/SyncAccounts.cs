/*
 * Pulls general ledger accounts from QuickBooks through a QBFC session and sends each new or
 * changed one to the remote service, reporting progress on the form. It reads the last sync date
 * from objHome, queries accounts modified since then (or every active account on a full sync), and
 * counts those strictly newer than that date. It posts that count through updateData and then
 * sends each counted account with SendAccountToEZ, retrying once after syncing the parent account.
 * Returned ids go into accIds, and a new last sync stamp is posted at the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using JalveDor.Data;
using Interop.QBFC13;


namespace JalveDor
{
    public partial class Form1 : Form
    {
        //To Sync Accounts
        private void SyncAccounts_Click()
        {
            
            lblSyncing.Text = "Syncing " + strAccounts + ": ";
            lblSyncing.Update();
            if(log)
            updateData(APIUrl.logErrorFile, "Account:Home company call for user:" + userId);
            // Runs before the last sync date is read from objHome below.
            getHomeCompanyInfo();
            // The bar starts at 1; its Maximum is set to the account count only once that count is
            // known.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int count = 0;
            int iProgress = 1;

            try
            {
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                // With roeContinue, QuickBooks keeps processing the rest of the request set after
                // a request fails instead of stopping.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;

                IAccountQuery accountQueryRq = requestSet.AppendAccountQueryRq();
                dynamic lastSyncDate = objHome["GLAccountsLastSyncDate"];

                // With no last sync date, or when empty is set, this is a full sync of active
                // accounts modified since 1990. Otherwise inactive accounts are included too, so
                // deactivations made since the last sync are also picked up.
                if (lastSyncDate == null || empty)
                {
                    accountQueryRq.ORAccountListQuery.AccountListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                     accountQueryRq.ORAccountListQuery.AccountListFilter.FromModifiedDate.SetValue(new DateTime(1990,1,1), true);
                    accountQueryRq.ORAccountListQuery.AccountListFilter.ToModifiedDate.SetValue(System.DateTime.Now, true);
                }
                else
                {
                    accountQueryRq.ORAccountListQuery.AccountListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    accountQueryRq.ORAccountListQuery.AccountListFilter.FromModifiedDate.SetValue(Convert.ToDateTime(lastSyncDate), true);
                    accountQueryRq.ORAccountListQuery.AccountListFilter.ToModifiedDate.SetValue(System.DateTime.Now, true);

                }
                if(log)
                updateData(APIUrl.logErrorFile, "Account:Filter added for user:" + userId);



                // Only one query was appended to the set, so its response is at index 0.
                IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);
                IResponse response = responseSet.ResponseList.GetAt(0);

                IAccountRetList cRet = response.Detail as IAccountRetList;
                
                if(log)
                updateData(APIUrl.logErrorFile, "Account:Got response for user:" + userId);
                // With no account list in the response, the counts are still reported as zero, and
                // a full sync reports -1 in place of zero.
                if (cRet == null)
                {
                    if (updateSyncStatus)
                    {
                        string data = "{\"count\":\"" + count + "\",\"entity\":\"a\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, data);
                    }
                    if (updateFullSync)
                    {
                        string data = "{\"count\":\"" + (count == 0?-1:count) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                        updateData(APIUrl.updateSyncStatus, data);
                    }
                    return;
                }
                if (response.StatusCode == 0 && response != null && cRet.Count>0)
                {
                    for (int i = 0; i < cRet.Count; i++)
                    {
                        IAccountRet cRt = cRet.GetAt(i);
                        // A negative difference means the account changed after the last sync. For
                        // example, a last sync of 10:00 and a change at 10:05 gives -300 seconds,
                        // so the account is counted. An account changed exactly at the last sync
                        // date gives 0 and is skipped. When empty is set, every account counts.
                        if (Convert.ToDateTime(lastSyncDate).Subtract(cRt.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                        {
                            count++;
                        }
                      
                    }
                }

                if (updateSyncStatus)
                {
                    string data = "{\"count\":\"" + count + "\",\"entity\":\"a\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, data);
                }
                if (updateFullSync)
                {
                    string data = "{\"count\":\"" + (count == 0 ? -1 : count) + "\",\"entity\":\"s\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, data);
                }

                // Nothing to send, so the last sync date is left unchanged.
                if (count == 0)
                {
                   
                    return;
                }

                if (log)
                updateData(APIUrl.logErrorFile, "Account:Send Accounts for user:" + userId);
                //same loop for sending data
                while (response.StatusCode == 0 && response != null && cRet.Count > 0 &&
                       !(iProgress > count))
                {
                    pbSyncProgressBar.Maximum = count;
                    if (cRet.Count != 0)

                        for (int i = 0; !(i > cRet.Count - 1); i++)
                        {
                            IAccountRet cRt = cRet.GetAt(i);
                            if (Convert.ToDateTime(lastSyncDate).Subtract(cRt.TimeModified.GetValue()).TotalSeconds < 0 || empty)
                            {

                                lblSyncing.Text = "Syncing " + strAccounts + ": (" + iProgress + " of " + count + ")";
                                lblSyncing.Update();
                                int c = 0;
                                string qbID = SendAccountToEZ(cRt);

                                // A result of -2 leads to syncing the parent account by its full
                                // name and sending again. c limits this to a single retry.
                                while (Convert.ToInt32(qbID) == -2 && c==0)
                                {
                                    if (cRt.ParentRef != null)
                                        syncParentAccount(cRt.ParentRef.FullName.GetValue());
                                    qbID = SendAccountToEZ(cRt);
                                    c++;
                                }
                                // A positive result is the new id and is kept in accIds; zero or
                                // negative is shown as a failure.
                                if (Convert.ToInt32(qbID) > 0)
                                {
                                    c = 0;
                                    lblSuccess.Text = cRt.Name.GetValue() + " synced successfully";
                                    accIds.Add(Convert.ToInt32(qbID));

                                }
                                else
                                {
                                    lblSuccess.Text = "Error in syncing " + cRt.Name.GetValue();
                                }
                                lblSuccess.Update();
                                pbSyncProgressBar.PerformStep();
                                iProgress++;
                            }
                            // This runs for every account in the list, counted or not, and posts
                            // iProgress, which is one more than the number sent so far.
                            if (updateFalseAccount)
                            {
                                string data = "{\"count\":\"" + iProgress + "\",\"entity\":\"t\",\"userId\":\"" + userId + "\"}";
                                updateData(APIUrl.updateSyncStatus, data);
                            }
                        }
                }
                // The stamp has the form account*userId*year-month-day*hour/minute with no zero
                // padding, so March is written as 3.
                updateData(APIUrl.updateLastSyncDate, "account*" + userId + "*" + System.DateTime.Now.Year +
                                                      "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "*" +
                                                      System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute);

                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception e)
            {
                // If an exception is thrown, the clean-up of the labels and bar and the last sync
                // update are both skipped.
                logExceptions(e, "accounts"
                    );
            }


        }
    }
}

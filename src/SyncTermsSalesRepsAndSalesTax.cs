/*
 * Pulls three QuickBooks lists through QBFC (payment terms, sales reps and sales tax items) and
 * hands each record to a matching SendXToEZ method. It also resolves one class by exact name. The
 * three Sync methods follow the same path. Each one logs, calls getHomeCompanyInfo, resets the
 * progress bar and opens a session with beginSession. It then builds a query in the shared
 * requestSet field, sends it through sessionManager.DoRequests and walks the first response's list
 * with a per-item progress label. They share the form's labels, progress bar, requestSet and
 * sessionManager, and each one overwrites requestSet.
 */
using System;
using System.Windows.Forms;
using JalveDor.Data;
using Newtonsoft.Json;
namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Syncs payment terms. An error in a single record is reported through SendErrorToEZ and
        /// the loop moves on. An error anywhere else ends the whole sync in the outer catch, which
        /// logs it and reports it under the "paymentterms" tag.
        /// </summary>
        private void SyncPaymentTerms_Click()
        {
            lblSyncing.Text = "Syncing " + strPaymentterms + ": ";
            // Update forces the label to repaint now instead of waiting for the next paint
            // message, so the text shows before the slower session work below starts.
            lblSyncing.Update();
            if (log) updateData(APIUrl.logErrorFile, "PaymentTerms:Home company call for user:" + userId);
            getHomeCompanyInfo();
            // The bar starts at 1 with a step of 1, and Maximum is set to the item count once the
            // list arrives, so the bar advances once per successfully sent item.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int iCount = 0;
            int iStep = 1;
            try
            {
                //requestSet is global variable declared in this class file
                beginSession();
                // The new request set is stored in the shared field, replacing any earlier one.
                // beginSession runs first because getLatestMsgSetRequest is given sessionManager.
                requestSet = getLatestMsgSetRequest(sessionManager);
                // With roeContinue the set keeps processing later requests when an earlier one
                // fails, so each response carries its own status code.
                requestSet.Attributes.OnError = Interop.QBFC13.ENRqOnError.roeContinue;

                //Append the request to the request set object
                Interop.QBFC13.ITermsQuery TermQueryRq = requestSet.AppendTermsQueryRq();
                // The sales tax code query is appended second, so its response sits at index 1.
                // Only index 0, the terms response, is read below.
                Interop.QBFC13.ISalesTaxCodeQuery salesTaxCodeQueryRq = requestSet.AppendSalesTaxCodeQueryRq();

                // asAll together with a modified-date window from 1 Jan 1990 to now returns active
                // and inactive terms alike, in effect the full list.
                TermQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(Interop.QBFC13.ENActiveStatus.asAll);
                TermQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 01), true);
                TermQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                if (log) updateData(APIUrl.logErrorFile, "Paymentterms:FilterAdded for user:" + userId);

                //Process the requests
                Interop.QBFC13.IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);

                //Get the response for the first request
                Interop.QBFC13.IResponse response = responseSet.ResponseList.GetAt(0);
                // The as cast yields null instead of throwing when Detail is not a terms list.
                Interop.QBFC13.IORTermsRetList paymentTermsList = response.Detail as Interop.QBFC13.IORTermsRetList;

                if (log) updateData(APIUrl.logErrorFile, "Paymentterms:Got response for user:" + userId);
                // StatusCode 0 means the query succeeded. Any non-zero code skips the loop and
                // falls through to clearing the labels.
                if (response.StatusCode == 0)
                {
                    if (response != null)
                    {

                        if (paymentTermsList.Count > 0)
                        {
                            iCount = paymentTermsList.Count;
                            pbSyncProgressBar.Maximum = iCount;
                            for (int i = 0; i <= paymentTermsList.Count - 1; i++)
                            {
                                try
                                {
                                    // Worked example: with 3 terms where the second throws, the
                                    // label reads "(1 of 3)", then "(2 of 3)" for the failing
                                    // item, then "(2 of 3)" again for the third. This happens
                                    // because iStep and PerformStep run only after a successful
                                    // send.
                                    Interop.QBFC13.IORTermsRet termsRet = paymentTermsList.GetAt(i);
                                    lblSyncing.Text = "Syncing " + strPaymentterms + ": (" + iStep + " of " + iCount + ")";
                                    lblSyncing.Update();
                                    SendPaymentTermsToEZ(termsRet);
                                    pbSyncProgressBar.PerformStep();
                                    iStep++;
                                }
                                catch (Exception e)
                                {
                                    // This per-item catch keeps one bad record from stopping the
                                    // rest. The failed item is counted neither in iStep nor on the
                                    // bar.
                                    SendErrorToEZ("paymentterms", e.Message);
                                }
                            }
                        }
                    }
                }

                // This cleanup runs only on the normal path. If the outer catch fires, the labels
                // keep their last text and the progress bar stays visible.
                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception ex)
            {
                logExceptions(ex, "paymentterms");
                SendErrorToEZ("paymentterms", ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the payment terms sync, for sales reps under the "salesrep" tag. Only one
        /// query is appended here, so index 0 is its response.
        /// </summary>
        private void SyncSalesRep_Click()
        {
            lblSyncing.Text = "Syncing " + strSalesRep + ": ";
            lblSyncing.Update();
            if (log) updateData(APIUrl.logErrorFile, "salesrep:Home company call for user:" + userId);
            getHomeCompanyInfo();
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int iCount = 0;
            int iStep = 1;
            try
            {
                //requestSet is global variable declared in this class file
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                requestSet.Attributes.OnError = Interop.QBFC13.ENRqOnError.roeContinue;

                //Append the request to the request set object
                Interop.QBFC13.ISalesRepQuery SalesRepQueryRq = requestSet.AppendSalesRepQueryRq();

                SalesRepQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(Interop.QBFC13.ENActiveStatus.asAll);
                SalesRepQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 01), true);
                SalesRepQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                if (log) updateData(APIUrl.logErrorFile, "salesrep:FilterAdded for user:" + userId);

                //Process the requests
                Interop.QBFC13.IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);

                //Get the response for the first request, because only one is set
                Interop.QBFC13.IResponse response = responseSet.ResponseList.GetAt(0);
                Interop.QBFC13.ISalesRepRetList SalesRepList = response.Detail as Interop.QBFC13.ISalesRepRetList;

                if (log) updateData(APIUrl.logErrorFile, "salesrep:Got response for user:" + userId);
                if (response.StatusCode == 0)
                {
                    if (response != null)
                    {

                        if (SalesRepList.Count > 0)
                        {
                            iCount = SalesRepList.Count;
                            pbSyncProgressBar.Maximum = iCount;
                            // The loop covers indexes 0 through Count - 1. An empty list never
                            // reaches it because of the Count check above.
                            for (int i = 0; i <= SalesRepList.Count - 1; i++)
                            {
                                try
                                {
                                    Interop.QBFC13.ISalesRepRet salesRepRet = SalesRepList.GetAt(i);
                                    lblSyncing.Text = "Syncing " + strSalesRep + ": (" + iStep + " of " + iCount + ")";
                                    lblSyncing.Update();
                                    SendSalesRepToEZ(salesRepRet);
                                    pbSyncProgressBar.PerformStep();
                                    iStep++;
                                }
                                catch (Exception e)
                                {
                                    SendErrorToEZ("salesrep", e.Message);
                                }
                            }
                        }
                    }
                }

                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception ex)
            {
                logExceptions(ex, "salesrep");
                SendErrorToEZ("salesrep", ex.Message);
            }
        }
        /// <summary>
        /// Same flow again, for sales tax items under the "salestaxitems" tag.
        /// </summary>
        private void SyncSalesTax_Click()
        {
            lblSyncing.Text = "Syncing " + strSalesTaxItems + ": ";
            lblSyncing.Update();
            if (log) updateData(APIUrl.logErrorFile, "salestaxitems:Home company call for user:" + userId);
            getHomeCompanyInfo();
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            int iCount = 0;
            int iStep = 1;
            try
            {
                //requestSet is global variable declared in this class file
                beginSession();
                requestSet = getLatestMsgSetRequest(sessionManager);
                requestSet.Attributes.OnError = Interop.QBFC13.ENRqOnError.roeContinue;

                //Append the request to the request set object
                Interop.QBFC13.IItemSalesTaxQuery salesTaxItemQueryRq = requestSet.AppendItemSalesTaxQueryRq();

                // Item queries are filtered through ORListQueryWithOwnerIDAndClass and its
                // ListWithClassFilter rather than ORListQuery. The status and date values match
                // the other two syncs.
                salesTaxItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(Interop.QBFC13.ENActiveStatus.asAll);
                salesTaxItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.FromModifiedDate.SetValue(new DateTime(1990, 01, 01), true);
                salesTaxItemQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                if (log) updateData(APIUrl.logErrorFile, "salestaxitems:FilterAdded for user:" + userId);

                //Process the requests
                Interop.QBFC13.IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);

                //Get the response for the first request, because only one is set
                Interop.QBFC13.IResponse response = responseSet.ResponseList.GetAt(0);
                Interop.QBFC13.IItemSalesTaxRetList SalesTaxItemList = response.Detail as Interop.QBFC13.IItemSalesTaxRetList;

                if (log) updateData(APIUrl.logErrorFile, "salestaxitems:Got response for user:" + userId);
                if (response.StatusCode == 0)
                {
                    if (response != null)
                    {

                        if (SalesTaxItemList.Count > 0)
                        {
                            iCount = SalesTaxItemList.Count;
                            pbSyncProgressBar.Maximum = iCount;
                            for (int i = 0; i <= SalesTaxItemList.Count - 1; i++)
                            {
                                try
                                {
                                    Interop.QBFC13.IItemSalesTaxRet salesTaxItemRet = SalesTaxItemList.GetAt(i);
                                    lblSyncing.Text = "Syncing " + strSalesTaxItems + ": (" + iStep + " of " + iCount + ")";
                                    lblSyncing.Update();
                                    SendSalesTaxItemstoEZ(salesTaxItemRet);
                                    pbSyncProgressBar.PerformStep();
                                    iStep++;
                                }
                                catch (Exception e)
                                {
                                    SendErrorToEZ("salestaxitems", e.Message);
                                }
                            }
                        }
                    }
                }

                lblSuccess.Text = "";
                lblSyncNumber.Text = "";
                lblSyncing.Text = "";
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception ex)
            {
                logExceptions(ex, "salestaxitems");
                SendErrorToEZ("salestaxitems", ex.Message);
            }
        }
        /// <summary>
        /// Looks up the single class whose name equals name. If it is found, the method passes it
        /// to SendClassToEZ and records the positive id that call returns in classIds. Exceptions
        /// are not caught here, so they reach the caller.
        /// </summary>
        private void syncParentClass(string name)
        {
            // This local requestSet shadows the shared field, so the lookup leaves the field set
            // by the Sync methods untouched. No beginSession call is made here; the method works
            // on whatever session sessionManager already holds.
            Interop.QBFC13.IMsgSetRequest requestSet = getLatestMsgSetRequest(sessionManager);
            requestSet.Attributes.OnError = Interop.QBFC13.ENRqOnError.roeContinue;

            //Append the request to the request set object
            Interop.QBFC13.IClassQuery classQueryRq = requestSet.AppendClassQueryRq();
            // Setting FromName and ToName to the same value narrows the range to that exact name.
            classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
            classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

            //Process the requests
            Interop.QBFC13.IMsgSetResponse responseSet = sessionManager.DoRequests(requestSet);

            //Get the response for the first request, because only one is set
            Interop.QBFC13.IResponse response = responseSet.ResponseList.GetAt(0);

            // The first try sets no ActiveStatus. A non-zero status triggers a second try
            // restricted to inactive classes, and the existing query object is edited in place
            // before the same request set is sent again.
            if (response.StatusCode != 0)
            {
                classQueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(Interop.QBFC13.ENActiveStatus.asInactiveOnly);
                classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
                classQueryRq.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

                // The retry's response replaces the first one, so the status check below sees only
                // the second attempt's outcome.
                responseSet = sessionManager.DoRequests(requestSet);
                response = responseSet.ResponseList.GetAt(0);
            }

            if (response.StatusCode == 0)
            {
                Interop.QBFC13.IClassRetList classList = response.Detail as Interop.QBFC13.IClassRetList;
                // Only the first returned class is used. With an exact single-name range, that is
                // the class matching name.
                Interop.QBFC13.IClassRet classRet = classList.GetAt(0);
                string result = SendClassToEZ(classRet);
                // Convert.ToInt32 throws on text that is not a number, for example "abc". A result
                // of "42" adds 42 to classIds, while "0" or a negative value is skipped.
                if (Convert.ToInt32(result) > 0)
                {
                    classIds.Add(Convert.ToInt32(result));
                }
            }
        }
    }
}

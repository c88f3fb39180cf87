/*
 * Pulls pending invoice and credit memo documents from a web API and creates each one as a
 * transaction in QuickBooks through a QBFC session. DownloadInvoice fetches the list as JSON and
 * reports its count. For each document not yet linked to a QuickBooks number, it builds one add
 * request from the header and lines, sends it, and posts the resulting transaction identifiers
 * back through updateData. Progress labels and the progress bar are redrawn as each document is
 * handled. Shared Form1 state, such as sessionManager, objHome, country, userId and
 * timeSheetDownLoaded, is read or updated along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using Interop.QBFC13;
using Newtonsoft.Json;
using JalveDor.Data;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region Invoice Details
        /// <summary>
        /// Runs on the calling (UI) thread, since it writes labels and the progress bar directly
        /// and sleeps between steps. Each document is handled in its own try, so one failing
        /// document is reported and the rest still go through. The outer try covers session setup,
        /// the fetch and teardown.
        /// </summary>
        private void DownloadInvoice()
        {
            // Runs before the session opens. objHome and country are read later for default item
            // names and tax routing, and neither is assigned in this method.
            getHomeCompanyInfo();
            // count holds the number of documents fetched, and invoicesRead counts documents
            // handled across passes of the do-while below.
            int count = 0;
            int invoicesRead = 0;

            // i is the 1-based position shown as "i of count". It advances once per document on
            // the success, skip and failed-add paths, but not when the per-document catch is hit.
            int i = 1;
            // The bar starts at 1. Its Maximum is set to count once the list is known, and
            // PerformStep moves it by one per document.
            pbSyncProgressBar.Minimum = 1;
            pbSyncProgressBar.Value = 1;
            pbSyncProgressBar.Step = 1;
            // The flag is cleared before beginSession runs. It is cleared again after EndSession
            // at the end of the try.
            booSessionBegun = false;
            // These hold the values read back from QuickBooks for one document. They are reset
            // before each response is read, so nothing carries over from the previous document.
            int? qbInvoiceNumber;
            string txnId = "", strQBDate = "", txnNumber = "";
            int refNumber = 0;
            // When logging is on, a marker with the user id is sent to the error-log endpoint
            // before any work starts.
            if (log) updateData(APIUrl.logErrorFile, "Invoiceheader"+userId);
            try
            {

                // The session must be open before any request set is created from sessionManager
                // below. It is ended and the connection closed at the end of the try.
                beginSession();
                IMsgSetRequest msgSet = getLatestMsgSetRequest(sessionManager);
                // With roeContinue, QuickBooks goes on processing the remaining requests in a set
                // after one of them fails, rather than stopping.
                msgSet.Attributes.OnError = ENRqOnError.roeContinue;

                JavaScriptSerializer jss = new JavaScriptSerializer();
                // The JSON is built by string concatenation. For a userId of 42 it yields
                // {"UserId":"42","DownloadAll":"0"}.
                string param = "{\"UserId\":\"" + userId + "\",\"DownloadAll\":\"" + 0 + "\"}";

                string res = updateData(APIUrl.getInvoice, param);

                // The serializer limit is raised to 50,000,000 characters before deserializing,
                // because the JavaScriptSerializer default is far smaller and a large invoice list
                // would otherwise throw.
                jss.MaxJsonLength = 50000000;
                List<Invoice> AllInvs = jss.Deserialize<List<Invoice>>(res);
                string invCount = AllInvs.Count.ToString();
                // When updateSyncStatus is set, the number of documents fetched is reported to the
                // sync-status endpoint before any of them is processed.
                if (updateSyncStatus)
                {
                    string downParam = "{\"count\":\"" + invCount + "\",\"entity\":\"di\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, downParam);
                }

                // When no documents come back, the loop is skipped entirely, but the session is
                // still ended and the labels are still cleared below.
                if (Convert.ToInt32(invCount) > 0)
                {
                    count = Convert.ToInt32(invCount);
                    pbSyncProgressBar.Visible = true;
                    pbSyncProgressBar.Maximum = count;
                 
                    // On the first pass invoicesRead becomes AllInvs.Count, which equals count, so
                    // the condition at the bottom fails. For a non-empty list the body therefore
                    // runs once.
                    do
                    {
                        foreach (JalveDor.Data.Invoice inv in AllInvs)
                        {
                            try
                            {
                                // The document id is stored in the shared errTimeId field before
                                // any call in this iteration that can throw.
                                errTimeId = inv.header.DocumentID;

                                qbInvoiceNumber = inv.header.QBInvoiceNumber;
                                lblSyncing.Text = "Downloading invoice: ";
                                lblSyncing.Update();
                                // For example, the third of 12 documents shows "3 of 12". The
                                // label is pinned at Left 150 and repainted at once with Update.
                                lblSyncNumber.Text = i + " of " + count;
                                lblSyncNumber.Left = 150;
                                lblSyncNumber.Update();
                                
                                lblSuccess.Text = "Downloading invoice for... ";
                                lblSuccess.Update();
                                // Each handled document sleeps 100 ms at two points, so the status
                                // text stays readable. For 50 documents that adds about 10
                                // seconds, during which the form does not respond.
                                System.Threading.Thread.Sleep(100);
                                // A null or zero QBInvoiceNumber means the document has no
                                // QuickBooks transaction yet. Any other value sends it to the else
                                // branch, which only advances the progress bar.
                                if (((qbInvoiceNumber ?? 0) == 0))
                                {

                                    // Two separate request sets are built, one for an invoice add
                                    // and one for a credit memo add. Only the one matching
                                    // DocumentType is filled and sent at the dispatch below.
                                    IMsgSetRequest requestMsgSetAdd = sessionManager.CreateMsgSetRequest("US", 13, 0);
                                    requestMsgSetAdd.Attributes.OnError = ENRqOnError.roeContinue;
                                    IMsgSetRequest requestMsgSetAddCr = sessionManager.CreateMsgSetRequest("US", 13, 0);
                                    requestMsgSetAddCr.Attributes.OnError = ENRqOnError.roeContinue;
                                    IInvoiceAdd invoiceAdd = requestMsgSetAdd.AppendInvoiceAddRq();
                                    ICreditMemoAdd cmAdd = requestMsgSetAddCr.AppendCreditMemoAddRq();
                                    
                                    // The type check ignores case, so "Invoice" and "INVOICE" both
                                    // take this branch. Every other value, including an empty one,
                                    // is sent as a credit memo, and a null DocumentType throws
                                    // into the per-document catch.
                                    if (inv.header.DocumentType.ToLower() == "invoice")
                                    {
                                        // The customer is referenced by full name, taken from
                                        // HeaderProject. The class reference is added only when
                                        // ClassName is non-empty.
                                        invoiceAdd.CustomerRef.FullName.SetValue(inv.header.HeaderProject);
                                        if (!string.IsNullOrEmpty(inv.header.ClassName))
                                            invoiceAdd.ClassRef.FullName.SetValue(inv.header.ClassName);
                                        invoiceAdd.TxnDate.SetValue(inv.header.DocumentDate);

                                        string docParam = "{\"DocumentID\":\"" + inv.header.DocumentID + "\"}";
                                        // The document id is posted to UpdateStatusByQbuser. The
                                        // reply is a '#'-separated string wrapped in one leading
                                        // and one trailing character, which Substring strips
                                        // before splitting.
                                        string docRes = updateData(APIUrl.UpdateStatusByQbuser, docParam);
                                        docRes = docRes.Substring(1, docRes.Length - 2);
                                        string[] result = docRes.Split('#');
                                        // Example: a reply of "x#1#1005" becomes x#1#1005, which
                                        // splits into x, 1 and 1005. That gives bco 1 and
                                        // invNumber 1005. A reply with fewer than three parts, or
                                        // non-numeric parts, throws into the per-document catch.
                                        int invNumber = Convert.ToInt32(result[2]);
                                        int bco = Convert.ToInt32(result[1]);
                                        // RefNumber is set to invNumber only when bco is 1.
                                        // Otherwise the add request carries no RefNumber.
                                        if (bco == 1)
                                        {
                                            invoiceAdd.RefNumber.SetValue(Convert.ToString(invNumber));
                                        }

                                        // Each address part is sent only when it is non-empty, so
                                        // blank parts are left out of the request rather than set
                                        // to empty strings.
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress1)) invoiceAdd.BillAddress.Addr1.SetValue(inv.header.BillAddress1);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress2)) invoiceAdd.BillAddress.Addr2.SetValue(inv.header.BillAddress2);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress3)) invoiceAdd.BillAddress.Addr3.SetValue(inv.header.BillAddress3);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress4)) invoiceAdd.BillAddress.Addr4.SetValue(inv.header.BillAddress4);

                                        if (!string.IsNullOrEmpty(inv.header.BillCity)) invoiceAdd.BillAddress.City.SetValue(inv.header.BillCity);
                                        if (!string.IsNullOrEmpty(inv.header.BillState)) invoiceAdd.BillAddress.State.SetValue(inv.header.BillState);
                                        if (!string.IsNullOrEmpty(inv.header.BillCountry)) invoiceAdd.BillAddress.Country.SetValue(inv.header.BillCountry);
                                        if (!string.IsNullOrEmpty(inv.header.BillZipCode)) invoiceAdd.BillAddress.PostalCode.SetValue(inv.header.BillZipCode);

                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress1)) invoiceAdd.ShipAddress.Addr1.SetValue(inv.header.ShipAddress1);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress2)) invoiceAdd.ShipAddress.Addr2.SetValue(inv.header.ShipAddress2);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress3)) invoiceAdd.ShipAddress.Addr3.SetValue(inv.header.ShipAddress3);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress4)) invoiceAdd.ShipAddress.Addr4.SetValue(inv.header.ShipAddress4);

                                        if (!string.IsNullOrEmpty(inv.header.ShipCity)) invoiceAdd.ShipAddress.City.SetValue(inv.header.ShipCity);
                                        if (!string.IsNullOrEmpty(inv.header.ShipState)) invoiceAdd.ShipAddress.State.SetValue(inv.header.ShipState);
                                        if (!string.IsNullOrEmpty(inv.header.ShipCountry)) invoiceAdd.ShipAddress.Country.SetValue(inv.header.ShipCountry);
                                        if (!string.IsNullOrEmpty(inv.header.ShipZipCode)) invoiceAdd.ShipAddress.PostalCode.SetValue(inv.header.ShipZipCode);

                                        // ClearedYN is read with .Value, so a null value throws
                                        // and the document goes to the per-document catch without
                                        // any request being sent.
                                        invoiceAdd.IsPending.SetValue(inv.header.ClearedYN.Value);
                                        invoiceAdd.PONumber.SetValue(inv.header.PONumber);
                                        // PaymentTerms and SalesRep are only sent when non-empty.
                                        // PONumber and DueDate are always set.
                                        if (!string.IsNullOrEmpty(inv.header.PaymentTerms)) invoiceAdd.TermsRef.FullName.SetValue(inv.header.PaymentTerms);
                                        invoiceAdd.DueDate.SetValue(inv.header.DueDate);
                                        if (!string.IsNullOrEmpty(inv.header.SalesRep)) invoiceAdd.SalesRepRef.FullName.SetValue(inv.header.SalesRep);
                                        // The tax group goes to CustomerSalesTaxCodeRef when the
                                        // shared country field is "CA", and to ItemSalesTaxRef
                                        // otherwise. Nothing is set when TaxGroup is empty.
                                        if (!string.IsNullOrEmpty(inv.header.TaxGroup))
                                        {
                                            if (country == "CA")
                                                invoiceAdd.CustomerSalesTaxCodeRef.FullName.SetValue(inv.header.TaxGroup);
                                            else invoiceAdd.ItemSalesTaxRef.FullName.SetValue(inv.header.TaxGroup);
                                        }
                                        // The check ignores case, so only a status of "not
                                        // printed" marks the invoice to be printed. Every other
                                        // status sets the flag to false.
                                        if (inv.header.InvoiceStatus.ToUpper() == "NOT PRINTED") invoiceAdd.IsToBePrinted.SetValue(true);
                                        else invoiceAdd.IsToBePrinted.SetValue(false);
                                        

                                        // Lines are appended in list order, one invoice line per
                                        // entry in invLines. An empty invLines produces an invoice
                                        // with no lines.
                                        for (int inln = 0; inln < inv.invLines.Count; inln++)
                                        {
                                            IORInvoiceLineAdd InvoiceLineAdd = invoiceAdd.ORInvoiceLineAddList.Append();
                                            // For expense and bill lines, a non-empty TaskName
                                            // always wins for the item. Without it,
                                            // InvoiceItemCode is used only when AccountFullName is
                                            // also non-empty. Otherwise ExpenseItemDefault from
                                            // objHome is used when it is non-empty. For example,
                                            // TaskName "" with AccountFullName "" and code "X"
                                            // takes the default, not "X".
                                            if (inv.invLines[inln].ItemType.ToUpper() == "EXPENSE"
                                            || inv.invLines[inln].ItemType.ToUpper() == "BILL")
                                            {
                                                if (string.IsNullOrEmpty(inv.invLines[inln].TaskName))
                                                {
                                                    if (string.IsNullOrEmpty(inv.invLines[inln].AccountFullName))
                                                    {
                                                        if (!string.IsNullOrEmpty(Convert.ToString(objHome["ExpenseItemDefault"])))
                                                            InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["ExpenseItemDefault"]));
                                                    }
                                                    else
                                                    {
                                                        if (string.IsNullOrEmpty(inv.invLines[inln].InvoiceItemCode))
                                                        {
                                                            if (!string.IsNullOrEmpty(Convert.ToString(objHome["ExpenseItemDefault"])))
                                                                InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["ExpenseItemDefault"]));
                                                        }
                                                        else
                                                        {
                                                            InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].InvoiceItemCode);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);
                                                }

                                                // The description is "Employee,LineDate" and, when
                                                // ItemDescription is present, adds ":" and the
                                                // description after it. Only the longer form is cut
                                                // to 4087 characters, so a 5000-character
                                                // description is trimmed to its first 4087
                                                // characters.
                                                if (string.IsNullOrEmpty(inv.invLines[inln].ItemDescription))
                                                    InvoiceLineAdd.InvoiceLineAdd.Desc.SetValue(inv.invLines[inln].EmployeeFullName + "," + inv.invLines[inln].LineDate);
                                                else
                                                {
                                                    string desc = inv.invLines[inln].EmployeeFullName + "," + inv.invLines[inln].LineDate + ":" + inv.invLines[inln].ItemDescription;
                                                    if (desc.Length > 4087)
                                                    {
                                                        desc = desc.Substring(0, 4087);
                                                    }
                                                    InvoiceLineAdd.InvoiceLineAdd.Desc.SetValue(desc);
                                                }
                                                InvoiceLineAdd.InvoiceLineAdd.Quantity.SetValue(inv.invLines[inln].Quantity);
                                                if (!string.IsNullOrEmpty(inv.invLines[inln].ClassName)) InvoiceLineAdd.InvoiceLineAdd.ClassRef.FullName.SetValue(inv.invLines[inln].ClassName);
                                                // A LineTotal of zero leaves Amount unset on expense
                                                // lines. The timesheet and other branch below always
                                                // sends Amount.
                                                if (inv.invLines[inln].LineTotal != 0)
                                                {
                                                    InvoiceLineAdd.InvoiceLineAdd.Amount.SetValue(inv.invLines[inln].LineTotal);
                                                }
                                                // The tax code is chosen by name: "Tax" when
                                                // TaxableYN is true and "Non" otherwise.
                                                if (inv.invLines[inln].TaxableYN) InvoiceLineAdd.InvoiceLineAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                                else InvoiceLineAdd.InvoiceLineAdd.SalesTaxCodeRef.FullName.SetValue("Non");

                                            }
                                            else
                                            {
                                                // A timesheet line uses TaskName, falling back to
                                                // TimeItemDefault. Unlike the expense default, that
                                                // fallback is set even when it is empty. A billing
                                                // event line gets an item only when TaskName is set,
                                                // and any other type gets no item reference.
                                                if (inv.invLines[inln].ItemType.ToUpper() == "TIMESHEET")
                                                {
                                                    if (string.IsNullOrEmpty(inv.invLines[inln].TaskName))
                                                    {
                                                        InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["TimeItemDefault"]));
                                                    }
                                                    else InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);

                                                }
                                                else if (inv.invLines[inln].ItemType.ToUpper() == "BILLING EVENT")
                                                {
                                                    if (!string.IsNullOrEmpty(inv.invLines[inln].TaskName)) InvoiceLineAdd.InvoiceLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);
                                                }
                                                string desc;
                                                if (inv.invLines[inln].ItemType.ToUpper() == "TIMESHEET")
                                                {
                                                    // This call runs for each timesheet line before
                                                    // invoiceStartDate and invoiceEndDate are read in
                                                    // the description below. It receives the line's
                                                    // activity date, frequency, week end day and
                                                    // bi-weekly date.
                                                    SetinvoicePeriod(inv.invLines[inln].TimeActivityDate, inv.invLines[inln].TimesheetFrequency, inv.invLines[inln].LastDayOfWeek, inv.invLines[inln].BiWeeklyDate);
                                                    // Template 1 puts the line date in the description.
                                                    // Any other template, or a null one coalesced to 0,
                                                    // uses the period range, written as start + "to " +
                                                    // end with no space before "to".
                                                    if ((inv.header.InvoiceTemplateID ?? 0) == 1)
                                                    {
                                                        desc = inv.invLines[inln].EmployeeFullName + ", " + inv.invLines[inln].ProjectFullName + ", " + inv.invLines[inln].LineDate;
                                                    }
                                                    else
                                                        desc = inv.invLines[inln].EmployeeFullName + ", " + inv.invLines[inln].ProjectFullName + ", " + invoiceStartDate + "to " + invoiceEndDate;
                                                   
                                                    if(!string.IsNullOrEmpty(inv.invLines[inln].ItemDescription)) desc = desc + " : " + inv.invLines[inln].ItemDescription; 
                                                }
                                                else
                                                {
                                                    // Lines that are neither expense, bill nor timesheet
                                                    // take ItemDescription as is. These descriptions are
                                                    // not shortened.
                                                    desc = inv.invLines[inln].ItemDescription;
                                                }
                                                InvoiceLineAdd.InvoiceLineAdd.Desc.SetValue(desc);

                                                InvoiceLineAdd.InvoiceLineAdd.Quantity.SetValue(inv.invLines[inln].Quantity);
                                                // Rate is set only when the line has one. Amount is
                                                // always sent on this path, even when it is zero.
                                                if (inv.invLines[inln].Rate.HasValue)
                                                    InvoiceLineAdd.InvoiceLineAdd.ORRatePriceLevel.Rate.SetValue(inv.invLines[inln].Rate.Value);
                                                if (!string.IsNullOrEmpty(inv.invLines[inln].ClassName)) InvoiceLineAdd.InvoiceLineAdd.ClassRef.FullName.SetValue(inv.invLines[inln].ClassName);
                                                InvoiceLineAdd.InvoiceLineAdd.Amount.SetValue(inv.invLines[inln].LineTotal);
                                                if (inv.invLines[inln].TaxableYN) InvoiceLineAdd.InvoiceLineAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                                else InvoiceLineAdd.InvoiceLineAdd.SalesTaxCodeRef.FullName.SetValue("Non");

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Credit memos are built the same way as invoices, field
                                        // by field, on cmAdd. The same document-status call
                                        // decides RefNumber here as well.
                                        cmAdd.CustomerRef.FullName.SetValue(inv.header.HeaderProject);
                                        if (!string.IsNullOrEmpty(inv.header.ClassName))
                                            cmAdd.ClassRef.FullName.SetValue(inv.header.ClassName);
                                        cmAdd.TxnDate.SetValue(inv.header.DocumentDate);

                                        string docParam = "{\"DocumentID\":\"" + inv.header.DocumentID + "\"}";
                                        string docRes = updateData(APIUrl.UpdateStatusByQbuser, docParam);
                                        docRes = docRes.Substring(1, docRes.Length - 2);
                                        string[] result = docRes.Split('#');
                                        int invNumber = Convert.ToInt32(result[2]);
                                        int bco = Convert.ToInt32(result[1]);
                                        if (bco == 1)
                                        {
                                            cmAdd.RefNumber.SetValue(Convert.ToString(invNumber));
                                        }

                                        if (!string.IsNullOrEmpty(inv.header.BillAddress1)) cmAdd.BillAddress.Addr1.SetValue(inv.header.BillAddress1);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress2)) cmAdd.BillAddress.Addr2.SetValue(inv.header.BillAddress2);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress3)) cmAdd.BillAddress.Addr3.SetValue(inv.header.BillAddress3);
                                        if (!string.IsNullOrEmpty(inv.header.BillAddress4)) cmAdd.BillAddress.Addr4.SetValue(inv.header.BillAddress4);

                                        if (!string.IsNullOrEmpty(inv.header.BillCity)) cmAdd.BillAddress.City.SetValue(inv.header.BillCity);
                                        if (!string.IsNullOrEmpty(inv.header.BillState)) cmAdd.BillAddress.State.SetValue(inv.header.BillState);
                                        if (!string.IsNullOrEmpty(inv.header.BillCountry)) cmAdd.BillAddress.Country.SetValue(inv.header.BillCountry);
                                        if (!string.IsNullOrEmpty(inv.header.BillZipCode)) cmAdd.BillAddress.PostalCode.SetValue(inv.header.BillZipCode);

                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress1)) cmAdd.ShipAddress.Addr1.SetValue(inv.header.ShipAddress1);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress2)) cmAdd.ShipAddress.Addr2.SetValue(inv.header.ShipAddress2);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress3)) cmAdd.ShipAddress.Addr3.SetValue(inv.header.ShipAddress3);
                                        if (!string.IsNullOrEmpty(inv.header.ShipAddress4)) cmAdd.ShipAddress.Addr4.SetValue(inv.header.ShipAddress4);

                                        if (!string.IsNullOrEmpty(inv.header.ShipCity)) cmAdd.ShipAddress.City.SetValue(inv.header.ShipCity);
                                        if (!string.IsNullOrEmpty(inv.header.ShipState)) cmAdd.ShipAddress.State.SetValue(inv.header.ShipState);
                                        if (!string.IsNullOrEmpty(inv.header.ShipCountry)) cmAdd.ShipAddress.Country.SetValue(inv.header.ShipCountry);
                                        if (!string.IsNullOrEmpty(inv.header.ShipZipCode)) cmAdd.ShipAddress.PostalCode.SetValue(inv.header.ShipZipCode);

                                        // As in the invoice branch, a null ClearedYN throws here
                                        // before any request is sent.
                                        cmAdd.IsPending.SetValue(inv.header.ClearedYN.Value);
                                        cmAdd.PONumber.SetValue(inv.header.PONumber);
                                        if (!string.IsNullOrEmpty(inv.header.PaymentTerms)) cmAdd.TermsRef.FullName.SetValue(inv.header.PaymentTerms);
                                        cmAdd.DueDate.SetValue(inv.header.DueDate);
                                        if (!string.IsNullOrEmpty(inv.header.SalesRep)) cmAdd.SalesRepRef.FullName.SetValue(inv.header.SalesRep);
                                        if (!string.IsNullOrEmpty(inv.header.TaxGroup))
                                        {
                                            if (country == "CA")
                                                cmAdd.CustomerSalesTaxCodeRef.FullName.SetValue(inv.header.TaxGroup);
                                            else cmAdd.ItemSalesTaxRef.FullName.SetValue(inv.header.TaxGroup);
                                        }
                                        if (inv.header.InvoiceStatus.ToUpper() == "NOT PRINTED") cmAdd.IsToBePrinted.SetValue(true);
                                        else cmAdd.IsToBePrinted.SetValue(false);
                                        

                                        for (int inln = 0; inln < inv.invLines.Count; inln++)
                                        {
                                            // Credit memo lines follow the same item, description,
                                            // amount and tax rules as invoice lines.
                                            IORCreditMemoLineAdd CreditMemoLineAdd = cmAdd.ORCreditMemoLineAddList.Append();
                                            if (inv.invLines[inln].ItemType.ToUpper() == "EXPENSE"
                                            || inv.invLines[inln].ItemType.ToUpper() == "BILL")
                                            {
                                                // As for invoices, TaskName wins. Without it,
                                                // InvoiceItemCode is used only when AccountFullName
                                                // is non-empty, and otherwise the non-empty
                                                // ExpenseItemDefault is used.
                                                if (string.IsNullOrEmpty(inv.invLines[inln].TaskName))
                                                {
                                                    if (string.IsNullOrEmpty(inv.invLines[inln].AccountFullName))
                                                    {
                                                        if (!string.IsNullOrEmpty(Convert.ToString(objHome["ExpenseItemDefault"])))
                                                            CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["ExpenseItemDefault"]));
                                                    }
                                                    else
                                                    {
                                                        if (string.IsNullOrEmpty(inv.invLines[inln].InvoiceItemCode))
                                                        {
                                                            if (!string.IsNullOrEmpty(Convert.ToString(objHome["ExpenseItemDefault"])))
                                                                CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["ExpenseItemDefault"]));
                                                        }
                                                        else
                                                        {
                                                            CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].InvoiceItemCode);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);
                                                }

                                                if (string.IsNullOrEmpty(inv.invLines[inln].ItemDescription))
                                                    CreditMemoLineAdd.CreditMemoLineAdd.Desc.SetValue(inv.invLines[inln].EmployeeFullName + "," + inv.invLines[inln].LineDate);
                                                else
                                                {
                                                    string desc = inv.invLines[inln].EmployeeFullName + "," + inv.invLines[inln].LineDate + ":" + inv.invLines[inln].ItemDescription;
                                                    // The same 4087-character cap applies, and only when
                                                    // ItemDescription is present.
                                                    if (desc.Length > 4087)
                                                    {
                                                        desc = desc.Substring(0, 4087);
                                                    }
                                                    CreditMemoLineAdd.CreditMemoLineAdd.Desc.SetValue(desc);
                                                }
                                                CreditMemoLineAdd.CreditMemoLineAdd.Quantity.SetValue(inv.invLines[inln].Quantity);
                                                if (!string.IsNullOrEmpty(inv.invLines[inln].ClassName)) CreditMemoLineAdd.CreditMemoLineAdd.ClassRef.FullName.SetValue(inv.invLines[inln].ClassName);
                                                if (inv.invLines[inln].LineTotal != 0)
                                                {
                                                    CreditMemoLineAdd.CreditMemoLineAdd.Amount.SetValue(inv.invLines[inln].LineTotal);
                                                }
                                                if (inv.invLines[inln].TaxableYN) CreditMemoLineAdd.CreditMemoLineAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                                else CreditMemoLineAdd.CreditMemoLineAdd.SalesTaxCodeRef.FullName.SetValue("Non");

                                            }
                                            else
                                            {
                                                // A timesheet line falls back to TimeItemDefault
                                                // even if it is empty. A billing event line needs
                                                // TaskName, and any other type gets no item.
                                                if (inv.invLines[inln].ItemType.ToUpper() == "TIMESHEET")
                                                {
                                                    if (string.IsNullOrEmpty(inv.invLines[inln].TaskName))
                                                    {
                                                        CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(Convert.ToString(objHome["TimeItemDefault"]));
                                                    }
                                                    else CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);

                                                }
                                                else if (inv.invLines[inln].ItemType.ToUpper() == "BILLING EVENT")
                                                {
                                                    if (!string.IsNullOrEmpty(inv.invLines[inln].TaskName)) CreditMemoLineAdd.CreditMemoLineAdd.ItemRef.FullName.SetValue(inv.invLines[inln].TaskName);
                                                }
                                                string desc;
                                                if (inv.invLines[inln].ItemType.ToUpper() == "TIMESHEET")
                                                {
                                                    // This call comes before invoiceStartDate and
                                                    // invoiceEndDate are read below, exactly as in the
                                                    // invoice branch.
                                                    SetinvoicePeriod(inv.invLines[inln].TimeActivityDate, inv.invLines[inln].TimesheetFrequency, inv.invLines[inln].LastDayOfWeek, inv.invLines[inln].BiWeeklyDate);
                                                    if ((inv.header.InvoiceTemplateID ?? 0) == 1)
                                                    {
                                                        desc = inv.invLines[inln].EmployeeFullName + ", " + inv.invLines[inln].ProjectFullName + ", " + inv.invLines[inln].LineDate;
                                                    }
                                                    else
                                                        desc = inv.invLines[inln].EmployeeFullName + ", " + inv.invLines[inln].ProjectFullName + ", " + invoiceStartDate + "to " + invoiceEndDate;
                                                   
                                                    if(!string.IsNullOrEmpty(inv.invLines[inln].ItemDescription)) desc = desc + " : " + inv.invLines[inln].ItemDescription; 
                                                }
                                                else
                                                {
                                                    desc = inv.invLines[inln].ItemDescription;
                                                }
                                                CreditMemoLineAdd.CreditMemoLineAdd.Desc.SetValue(desc);

                                                CreditMemoLineAdd.CreditMemoLineAdd.Quantity.SetValue(inv.invLines[inln].Quantity);
                                                if (inv.invLines[inln].Rate.HasValue)
                                                    CreditMemoLineAdd.CreditMemoLineAdd.ORRatePriceLevel.Rate.SetValue(inv.invLines[inln].Rate.Value);
                                                if (!string.IsNullOrEmpty(inv.invLines[inln].ClassName)) CreditMemoLineAdd.CreditMemoLineAdd.ClassRef.FullName.SetValue(inv.invLines[inln].ClassName);
                                                // Amount is always set here, even at zero, unlike
                                                // the expense path above.
                                                CreditMemoLineAdd.CreditMemoLineAdd.Amount.SetValue(inv.invLines[inln].LineTotal);
                                                if (inv.invLines[inln].TaxableYN) CreditMemoLineAdd.CreditMemoLineAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                                else CreditMemoLineAdd.CreditMemoLineAdd.SalesTaxCodeRef.FullName.SetValue("Non");

                                            }
                                        }
                                    }
                                    // The same type test as above picks which request set is sent,
                                    // so the request that was built is the one dispatched. The
                                    // other set, holding an empty add request, is never sent.
                                    if (inv.header.DocumentType.ToLower() == "invoice")
                                        msgSetRs = sessionManager.DoRequests(requestMsgSetAdd);
                                    else
                                        msgSetRs = sessionManager.DoRequests(requestMsgSetAddCr);

                                    // A response is read only when exactly one comes back. Any
                                    // other count skips the read-back, and the document still
                                    // advances the progress bar and counter.
                                    if (msgSetRs.ResponseList.Count == 1)
                                    {
                                        IResponse response = msgSetRs.ResponseList.GetAt(0);
                                        // The as casts yield null for whichever type does not
                                        // match the response detail. At most one of invRet and
                                        // cmRet is filled, and when both are null txnId stays
                                        // empty.
                                        IInvoiceRet invRet = response.Detail as IInvoiceRet;
                                        ICreditMemoRet cmRet = response.Detail as ICreditMemoRet;
                                        txnId = "";
                                        txnNumber = "";
                                        strQBDate = "";
                                        refNumber = 0;
                                        if (invRet != null)
                                        {

                                            txnId = invRet.TxnID.GetValue();
                                            txnNumber = invRet.TxnNumber.GetValue().ToString();
                                            strQBDate = invRet.TxnDate.GetValue().ToString().Trim();
                                            // RefNumber is converted to an int, so a non-numeric
                                            // reference number throws into the per-document catch.
                                            // The transaction already exists in QuickBooks at that
                                            // point, but UpdateInvoice is not called.
                                            refNumber = Convert.ToInt32(invRet.RefNumber.GetValue());
                                        }

                                        if (cmRet != null)
                                        {

                                            txnId = cmRet.TxnID.GetValue();
                                            txnNumber = cmRet.TxnNumber.GetValue().ToString();
                                            strQBDate = cmRet.TxnDate.GetValue().ToString().Trim();
                                            refNumber = Convert.ToInt32(cmRet.RefNumber.GetValue());
                                        }
                                        // An empty txnId means the add did not produce a
                                        // transaction. The QuickBooks status message is reported
                                        // and the document id is posted to UpdateInvoiceStatus.
                                        // The progress and i updates here replace the ones skipped
                                        // by continue, so each document still counts once.
                                        if (txnId == null || txnId == "")
                                        {
                                            SendErrorToEZ("Invoiceheaders", response.StatusMessage);
                                            updateData(APIUrl.logErrorFile, "Invoiceheaders:" + userId);

                                            string docParam = "{\"DocumentID\":\"" + inv.header.DocumentID + "\"}";
                                            updateData(APIUrl.UpdateInvoiceStatus, docParam);
                                            pbSyncProgressBar.PerformStep();
                                            i++;
                                            lblSuccess.Text = "Error in Download";
                                            lblSuccess.Update();
                                            System.Threading.Thread.Sleep(100);
                                            continue;
                                        }

                                        // The QuickBooks date, TxnID, TxnNumber and RefNumber are
                                        // sent back under the QBModifiedDate, QBEditSequence,
                                        // QBInvoiceNumber and ExtDocumentID keys respectively,
                                        // together with the user and document ids.
                                        string param2 = "{\"QBModifiedDate\":\"" + strQBDate + "\",\"QBEditSequence\":\"" + txnId + "\",\"userId\":\"" + userId + "\",\"QBInvoiceNumber\":\"" + txnNumber + "\",\"DocumentID\":\"" + inv.header.DocumentID + "\",\"ExtDocumentID\":\"" + refNumber + "\"}";
                                        updateData(APIUrl.UpdateInvoice, param2);
                                        // The shared timeSheetDownLoaded counter goes up only for
                                        // documents whose QuickBooks transaction was created and
                                        // posted back.
                                        timeSheetDownLoaded++;
                                    }

                                    pbSyncProgressBar.PerformStep();
                                }
                                else
                                {
                                    // A document that already has a QuickBooks number is not sent
                                    // again. It only advances the bar, i and the success label.
                                    pbSyncProgressBar.PerformStep();
                                }
                                i++;
                                lblSuccess.Text = "Download Successful";
                                lblSuccess.Update();
                                System.Threading.Thread.Sleep(100);

                            }
                            catch (Exception ex)
                            {
                                // A failure in one document is reported with its message and the
                                // loop moves on. Because this skips the i increment, later
                                // documents show a position one lower for each failure.
                                SendErrorToEZ("Invoiceheaders", ex.Message);
                            }

                        }
                        // This adds the whole list size at once, not the number of documents that
                        // succeeded.
                        invoicesRead += AllInvs.Count;
                    } while (invoicesRead < count && AllInvs.Count > 0);

                }
                // The session ends and the connection closes only on this normal path. If an
                // exception skips it, only endSession in the finally block runs.
                sessionManager.EndSession();
                booSessionBegun = false;
                sessionManager.CloseConnection();
                // The labels and progress bar are cleared only on this path. After an exception in
                // the outer try, they keep their last values.
                lblSuccess.Text = "";
                lblSuccess.Update();
                lblSyncing.Text = "";
                lblSyncing.Update();
                lblSyncNumber.Text = "";
                lblSyncNumber.Update();
                pbSyncProgressBar.Visible = false;
            }
            catch (Exception ex)
            {
                // Failures outside the per-document loop land here, such as session setup, the
                // fetch, or deserialization. They are reported with the same "Invoiceheaders" tag
                // as per-document errors.
                SendErrorToEZ("Invoiceheaders", ex.Message);
            }
            finally
            {
                // endSession runs on every path, including after the explicit EndSession and
                // CloseConnection calls above on success.
                endSession();
            }
        }
        #endregion

    }
}

/*
 * Downloads pending employee expense items from the web API and turns them into QuickBooks bills,
 * checks or credit card charges through a QBFC request set. Items are grouped by expense ID and by
 * the type code BillCheckCC (1 bill, 2 check, 3 card charge). The outer loop picks each item not
 * yet written. The inner loop gathers every item with the same expense and type into one
 * transaction, adding an item line or an expense line for each and reporting each item to the API
 * as sent. The finished request is handed to sendTransactionInQB with the comma-joined item IDs.
 * Progress labels and the bar are updated on the UI thread, and any exception ends the run and is
 * logged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Newtonsoft.Json;
using JalveDor.Data;
using System.Management;
using Interop.QBFC13;
using System.Net;
using System.Net.Mail;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Transactions;
using System.Threading;
using System.Xml.Linq;
using System.Deployment.Application;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs on the calling UI thread. It reads and writes the form fields userId, downloadAll,
        /// updateSyncStatus, log, sessionManager, requestSet, objHome and BillableStatus, and makes
        /// every web API request through updateData.
        /// </summary>
        private void btnDownloadExpense_Click()
        {
            // The bar's Maximum is set only once the number of distinct expenses is known, further
            // down.
            pbSyncProgressBar.Minimum = 0;
            pbSyncProgressBar.Value = 0;
            pbSyncProgressBar.Step = 1;
            getHomeCompanyInfo();
            // Holds the distinct expense IDs not yet counted for the "x of count" label. Each ID
            // is removed the first time an item of that expense is reached.
            List<int> listEmpID = new List<int>();
            int count = 0;
            // Stays empty unless an item already marked as sent is met. It then holds the result
            // of the matching Find*TransactionInQB lookup and is passed on to sendTransactionInQB.
            string txnID = "";
            // Nothing in this method changes shouldSync, so the progress-step tests below depend
            // only on x.
            bool shouldSync = true;
            if (log) updateData(APIUrl.logErrorFile, "Expense:Session manager created for user:" + userId);
            // Holds the type code of the item that opens the current group: 1 bill, 2 check, 3
            // credit card charge.
            int checkCC = 0;
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                // The request body is built by string concatenation, so userId and downloadAll are
                // inserted exactly as they are. The reply is a JSON array of Expense rows, one row
                // per expense item.
                string expenseData = updateData(APIUrl.getExpense, "{\"UserId\":\"" + userId + "\",\"DownloadAll\":\"" + downloadAll + "\"}");
                //if Expense data is there then show the progress bar
                if (expenseData == null || expenseData == "" || expenseData == "[]" || expenseData == "null") { return; }
                pbSyncProgressBar.Visible = true;
                // Each Expense is a single item. Items that belong to the same expense share an
                // EmployeeExpenseID.
                List<Expense> listExpense = js.Deserialize<List<Expense>>(expenseData);
                // Example: items with expense IDs 7, 7 and 9 give listEmpID [7, 9], so the run
                // reports 2 expenses.
                listEmpID = listExpense.Select(tot => tot.EmployeeExpenseID).Distinct().ToList();
                if (updateSyncStatus)
                {
                    // Posts the count of distinct expenses, not of items, under the entity "de".
                    string syncData = "{\"count\":\"" + listEmpID.Count + "\",\"entity\":\"de\",\"userId\":\"" + userId + "\"}";
                    updateData(APIUrl.updateSyncStatus, syncData);
                }
                // count is fixed here, while listEmpID keeps shrinking as each expense is reached.
                count = listEmpID.Count();
                pbSyncProgressBar.Maximum = listEmpID.Count();
                int x = 0;
                // Records every item ID already written as a line. The outer loop uses it to skip
                // items that the inner loop has already grouped into an earlier transaction.
                List<int> listEmpItemID = new List<int>();
                string expenseItemIds = "";
                // Ascending amount order decides which item opens each group. That item's vendor,
                // date and memo become the transaction header, and the same order sets the order
                // of lines inside the transaction.
                listExpense = listExpense.OrderBy(i => i.ExpenseAmount).ToList();
                foreach (Expense onlineEmployee in listExpense)
                {
                    // Form-level flag. It is reset for each item and set to 1 whenever a line
                    // below is marked billable.
                    BillableStatus = 0;
                    // Only items not yet written as lines open a transaction. Items carrying
                    // ChequeNumber "9" are never added to listEmpItemID, so each of them can open
                    // a group again when the outer loop reaches it.
                    if (!listEmpItemID.Contains(onlineEmployee.EmployeeExpenseItemID))
                    {
                        lblSyncing.Text = "Downloading Expense: ";
                        lblSyncing.Update();
                        // With several expenses, x goes up the first time any item of an expense
                        // is reached, and the ID is removed so the expense is not counted twice.
                        // With a single expense, x is simply 1. Example: expenses 7 and 9 show "1
                        // of 2" and then "2 of 2".
                        if (count > 1)
                        {
                            if (listEmpID.Contains(onlineEmployee.EmployeeExpenseID))
                            {
                                x = x + 1;
                                listEmpID.Remove(onlineEmployee.EmployeeExpenseID);
                            }
                        }
                        else
                            x = 1;
                        lblSyncNumber.Text = x + " of " + count;
                        // The number label is moved to a fixed position each time its text is set.
                        lblSyncNumber.Left = 150;
                        lblSyncNumber.Update();
                        lblSuccess.Text = "Downloading expense for " + onlineEmployee.EmployeeFullName;
                        lblSuccess.Update();
                        // Blocks the UI thread for 100 ms per group, after the Update calls above
                        // have repainted the labels.
                        System.Threading.Thread.Sleep(100);
                        // The bar steps here when the second or a later expense begins. The first
                        // expense steps only after it is sent, through the x == 1 tests below.
                        // Example with 3 expenses: a step after sending expense 1, then one at the
                        // start of expense 2 and one at the start of expense 3, which reaches
                        // Maximum 3.
                        if (x > 1 && count > 1)
                        {
                            pbSyncProgressBar.PerformStep();
                            pbSyncProgressBar.Refresh();
                        }

                        // A session is begun and a fresh request set taken before each group, so
                        // each transaction goes out in its own request set.
                        beginSession();
                        requestSet = getLatestMsgSetRequest(sessionManager);

                        txnID = "";
                        expenseItemIds = "";
                        int empId = onlineEmployee.EmployeeExpenseID;
                        // The current expense ID is kept in the form field errExpId before any
                        // QuickBooks request is built.
                        errExpId = empId;
                        // empId and checkCC come from the item that opens the group. They are the
                        // two keys every other item must match to join this transaction.
                        checkCC = onlineEmployee.BillCheckCC;
                        // True until the header of the bill, check or charge has been appended.
                        // Later matching items only add lines to that same object.
                        bool newTxn = true;
                        IBillAdd Bill = null;
                        ICheckAdd Check = null;
                        ICreditCardChargeAdd CC = null;
                        // Scans the whole list again, in the same amount order. The scan includes
                        // the opening item itself, so that item becomes a line of its own group.
                        foreach (Expense onlineEmpDet in listExpense)
                        {
                            BillableStatus = 0;
                            // The text clean-up below runs for every item of the same type,
                            // including items of other expenses, and changes those objects in the
                            // shared list.
                            if (onlineEmpDet.BillCheckCC == checkCC)
                            {
                                if (!string.IsNullOrEmpty(onlineEmpDet.Description))
                                {
                                    // Only text that already holds curly quotes or dashes is
                                    // changed. Each step HTML-decodes the text and then swaps one
                                    // character for its plain form. Example: Client’s “lunch” –
                                    // taxi becomes Client's "lunch" - taxi. The check runs before
                                    // decoding, so encoded entities alone do not trigger it.
                                    if (onlineEmpDet.Description.Contains("‘") || onlineEmpDet.Description.Contains("’"))
                                    {
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("‘", "'");
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("’", "'");
                                    }
                                    if (onlineEmpDet.Description.Contains("“") || onlineEmpDet.Description.Contains("”"))
                                    {
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("“", "\"");
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("”", "\"");
                                    }
                                    if (onlineEmpDet.Description.Contains("–") || onlineEmpDet.Description.Contains("—"))
                                    {
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("–", "-");
                                        onlineEmpDet.Description = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description).Replace("—", "-");
                                    }
                                }

                                // The Memo gets the same three replacements as the Description.
                                if (!string.IsNullOrEmpty(onlineEmpDet.Memo))
                                {
                                    if (onlineEmpDet.Memo.Contains("‘") || onlineEmpDet.Memo.Contains("’"))
                                    {
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("‘", "'");
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("’", "'");
                                    }
                                    if (onlineEmpDet.Memo.Contains("“") || onlineEmpDet.Memo.Contains("”"))
                                    {
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("“", "\"");
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("”", "\"");
                                    }
                                    if (onlineEmpDet.Memo.Contains("–") || onlineEmpDet.Memo.Contains("—"))
                                    {
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("–", "-");
                                        onlineEmpDet.Memo = System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo).Replace("—", "-");
                                    }
                                }

                                // Bill group. The header takes the vendor, date and memo from the
                                // first matching item only.
                                if (onlineEmpDet.BillCheckCC == 1 && onlineEmpDet.EmployeeExpenseID == empId)//Bill
                                {
                                    if (!newTxn)
                                    {
                                    }
                                    else
                                    {
                                        // The bill request is appended to the request set taken at
                                        // the start of the group.
                                        Bill = requestSet.AppendBillAddRq();
                                        Bill.VendorRef.FullName.SetValue(onlineEmpDet.VendorName);
                                        Bill.TxnDate.SetValue(onlineEmpDet.ExpenseDate);
                                        if (!string.IsNullOrEmpty(onlineEmpDet.Memo))
                                            Bill.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo));
                                        newTxn = false;
                                    }
                                    // "9" is the ChequeNumber this method posts through
                                    // updateQBListIdExpense for each line it writes. An item that
                                    // already carries it triggers a lookup of the existing bill,
                                    // and break ends this inner scan, so no further items of the
                                    // expense are written as lines here.
                                    if (onlineEmpDet.ChequeNumber == "9")
                                    {
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                        txnID = FindBillTransactionInQB(onlineEmpDet);
                                        break;
                                    }
                                    else
                                    {
                                        txnID = "";
                                        // IsDefaultGLAnItem picks an item line, where
                                        // AccountFullName names the item, instead of an expense
                                        // line, where AccountFullName names the account.
                                        if (onlineEmpDet.IsDefaultGLAnItem)
                                        {
                                            IItemLineAdd itemLineAdd = Bill.ORItemLineAddList.Append().ItemLineAdd;
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                itemLineAdd.ItemRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (!string.IsNullOrEmpty(onlineEmpDet.Description))
                                            {
                                                itemLineAdd.Desc.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            // A zero price or zero quantity falls back to the
                                            // plain amount. Otherwise quantity and cost are set
                                            // and no amount is given. Example: price 12.5 with
                                            // quantity 4 sets quantity 4 and cost 12.5, while
                                            // price 0 sets the amount from ExpenseAmount.
                                            if (onlineEmpDet.BillPrice == 0 || onlineEmpDet.BillQuantity == 0)
                                            {
                                                itemLineAdd.Amount.SetValue(Convert.ToDouble(onlineEmpDet.ExpenseAmount));
                                            }
                                            else
                                            {
                                                // Quantity and cost are each set only when present
                                                // and non-zero.
                                                if ((onlineEmpDet.BillQuantity != 0 && onlineEmpDet.BillQuantity != null))
                                                {
                                                    itemLineAdd.Quantity.SetValue(Convert.ToDouble(onlineEmpDet.BillQuantity));
                                                }
                                                if ((onlineEmpDet.BillPrice != 0 && onlineEmpDet.BillPrice != null))
                                                {
                                                    itemLineAdd.Cost.SetValue(Convert.ToDouble(onlineEmpDet.BillPrice));
                                                }
                                            }
                                            // Project and class are set only when their names are
                                            // non-empty.
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                itemLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                itemLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }
                                            // The preference is fetched from the API for every
                                            // line and converted with Convert.ToInt32. A reply
                                            // that cannot be converted throws, and the catch below
                                            // ends the whole run.
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            // Status 1 marks the line as already billed. Otherwise
                                            // a line with a project is billable or not billable
                                            // according to its Billable flag, and a line without a
                                            // project gets no billable status.
                                            if (pStatus == 1)
                                                itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    // Only the billable case sets the form flag.
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Expense-line path. The amount is always
                                            // ExpenseAmount, and the Description goes into the
                                            // line's memo.
                                            IExpenseLineAdd expenseLineAdd = Bill.ExpenseLineAddList.Append();
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                expenseLineAdd.AccountRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                expenseLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                expenseLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }
                                            if (onlineEmpDet.Description != "" && onlineEmpDet.Description != null)
                                            {
                                                expenseLineAdd.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            // Same preference lookup and billable rules as for
                                            // item lines.
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            if (pStatus == 1)
                                                expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                            expenseLineAdd.Amount.SetValue(Convert.ToDouble(onlineEmpDet.ExpenseAmount));
                                        }
                                        // Adding the item ID here is what makes the outer loop
                                        // skip this item later.
                                        listEmpItemID.Add(onlineEmpDet.EmployeeExpenseItemID);
                                        // Reports the item with ChequeNumber 9, the same marker
                                        // tested above.
                                        string param3 = "{\"EmployeeExpenseItemID\":\"" + onlineEmpDet.EmployeeExpenseItemID + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + 9 + "\"}";
                                        updateData(APIUrl.updateQBListIdExpense, param3);
                                        // Collects item IDs, each followed by a comma, for example
                                        // "31,32,". The string is passed to sendTransactionInQB
                                        // with the request set.
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                    }
                                }
                                else if (onlineEmpDet.BillCheckCC == 2 && onlineEmpDet.EmployeeExpenseID == empId)//Check
                                {
                                    if (!newTxn)
                                    {
                                    }
                                    else
                                    {
                                        // The check header takes its bank account from
                                        // CCAccountName and uses the vendor as payee.
                                        Check = requestSet.AppendCheckAddRq();
                                        Check.AccountRef.FullName.SetValue(onlineEmpDet.CCAccountName);
                                        Check.PayeeEntityRef.FullName.SetValue(onlineEmpDet.VendorName);
                                        Check.TxnDate.SetValue(onlineEmpDet.ExpenseDate);
                                        if (!string.IsNullOrEmpty(onlineEmpDet.Memo))
                                            Check.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo));
                                        newTxn = false;
                                    }
                                    if (onlineEmpDet.ChequeNumber == "9")
                                    {
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                        // An item already marked "9" looks up the existing check
                                        // and ends the scan, as in the bill branch.
                                        txnID = FindCheckTransactionInQB(onlineEmpDet);
                                        break;
                                    }
                                    else
                                    {
                                        txnID = "";
                                        if (onlineEmpDet.IsDefaultGLAnItem)
                                        {
                                            // For checks, item lines set quantity and cost when
                                            // each is non-zero and never set an amount, so a line
                                            // with neither value carries no quantity, cost or
                                            // amount.
                                            IItemLineAdd itemLineAdd = Check.ORItemLineAddList.Append().ItemLineAdd;
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                itemLineAdd.ItemRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                itemLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                itemLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }
                                            if (onlineEmpDet.Description != "" && onlineEmpDet.Description != null)
                                            {
                                                itemLineAdd.Desc.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            if ((onlineEmpDet.BillQuantity != 0 && onlineEmpDet.BillQuantity != null))
                                            {
                                                itemLineAdd.Quantity.SetValue(Convert.ToDouble(onlineEmpDet.BillQuantity));
                                            }
                                            if ((onlineEmpDet.BillPrice != 0 && onlineEmpDet.BillPrice != null))
                                            {
                                                itemLineAdd.Cost.SetValue(Convert.ToDouble(onlineEmpDet.BillPrice));
                                            }

                                            // Same preference lookup and billable rules as for
                                            // bill lines.
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            if (pStatus == 1)
                                                itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For checks, expense lines always carry
                                            // ExpenseAmount, with the Description as their memo.
                                            IExpenseLineAdd expenseLineAdd = Check.ExpenseLineAddList.Append();
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                expenseLineAdd.AccountRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                expenseLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                expenseLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }

                                            if (onlineEmpDet.Description != "" && onlineEmpDet.Description != null)
                                            {
                                                expenseLineAdd.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            if (pStatus == 1)
                                                expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                            expenseLineAdd.Amount.SetValue(Convert.ToDouble(onlineEmpDet.ExpenseAmount));
                                        }
                                        // Marks the item as written, reports it as sent and adds
                                        // its ID to the list, in the same way as for bills.
                                        listEmpItemID.Add(onlineEmpDet.EmployeeExpenseItemID);
                                        string param3 = "{\"EmployeeExpenseItemID\":\"" + onlineEmpDet.EmployeeExpenseItemID + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + 9 + "\"}";
                                        updateData(APIUrl.updateQBListIdExpense, param3);
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                    }
                                }
                                else if (onlineEmpDet.BillCheckCC == 3 && onlineEmpDet.EmployeeExpenseID == empId)//CC
                                {
                                    // A new session, request set and charge header are started for
                                    // the first item. When SendCCEntryAsPerItem is not false, they
                                    // are started again for every item, and expenseItemIds is
                                    // cleared so each charge carries only its own item ID.
                                    if (newTxn || objHome["SendCCEntryAsPerItem"] != false)
                                    {
                                        beginSession();
                                        requestSet = getLatestMsgSetRequest(sessionManager);
                                        // This replaces the request set taken before the inner
                                        // loop, so the charge goes out in the newer set.
                                        CC = requestSet.AppendCreditCardChargeAddRq();
                                        expenseItemIds = "";
                                        CC.AccountRef.FullName.SetValue(onlineEmpDet.CCAccountName);
                                        CC.PayeeEntityRef.FullName.SetValue(onlineEmpDet.VendorName);
                                        CC.TxnDate.SetValue(onlineEmpDet.ExpenseDate);
                                        if (!string.IsNullOrEmpty(onlineEmpDet.Memo))
                                            CC.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Memo));
                                        newTxn = false;
                                    }
                                    if (onlineEmpDet.ChequeNumber == "9")
                                    {
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                        // An item already marked "9" looks up the existing charge
                                        // and ends the scan.
                                        txnID = FindCCTransactionInQB(onlineEmpDet);
                                        break;
                                    }
                                    else
                                    {
                                        txnID = "";
                                        if (onlineEmpDet.IsDefaultGLAnItem)
                                        {
                                            // For card charges, item lines follow the same rules
                                            // as for checks: quantity and cost only, with no
                                            // amount.
                                            IItemLineAdd itemLineAdd = CC.ORItemLineAddList.Append().ItemLineAdd;
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                itemLineAdd.ItemRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                itemLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                itemLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }

                                            if (onlineEmpDet.Description != "" && onlineEmpDet.Description != null)
                                            {
                                                itemLineAdd.Desc.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            if ((onlineEmpDet.BillQuantity != 0 && onlineEmpDet.BillQuantity != null))
                                            {
                                                itemLineAdd.Quantity.SetValue(Convert.ToDouble(onlineEmpDet.BillQuantity));
                                            }
                                            if ((onlineEmpDet.BillPrice != 0 && onlineEmpDet.BillPrice != null))
                                            {
                                                itemLineAdd.Cost.SetValue(Convert.ToDouble(onlineEmpDet.BillPrice));
                                            }

                                            // Same preference lookup and billable rules as for the
                                            // other lines.
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            if (pStatus == 1)
                                                itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    itemLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Expense lines of a charge carry ExpenseAmount, with
                                            // the Description as their memo.
                                            IExpenseLineAdd expenseLineAdd = CC.ExpenseLineAddList.Append();
                                            if (onlineEmpDet.AccountFullName != "" && onlineEmpDet.AccountFullName != null)
                                            {
                                                expenseLineAdd.AccountRef.FullName.SetValue(onlineEmpDet.AccountFullName);
                                            }
                                            if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                            {
                                                expenseLineAdd.CustomerRef.FullName.SetValue(onlineEmpDet.ProjectFullName);
                                            }
                                            if (onlineEmpDet.ClassFullName != "" && onlineEmpDet.ClassFullName != null)
                                            {
                                                expenseLineAdd.ClassRef.FullName.SetValue(onlineEmpDet.ClassFullName);
                                            }

                                            if (onlineEmpDet.Description != "" && onlineEmpDet.Description != null)
                                            {
                                                expenseLineAdd.Memo.SetValue(System.Net.WebUtility.HtmlDecode(onlineEmpDet.Description));
                                            }
                                            int pStatus = Convert.ToInt32(updateData(APIUrl.GetMemorizePreferenceStatus, ""));
                                            if (pStatus == 1)
                                                expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsHasBeenBilled);
                                            else
                                            {
                                                if (onlineEmpDet.Billable == true && (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null))
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsBillable);
                                                    BillableStatus = 1;
                                                }
                                                else if (onlineEmpDet.ProjectFullName != "" && onlineEmpDet.ProjectFullName != null)
                                                {
                                                    expenseLineAdd.BillableStatus.SetValue(ENBillableStatus.bsNotBillable);
                                                }
                                            }
                                            expenseLineAdd.Amount.SetValue(Convert.ToDouble(onlineEmpDet.ExpenseAmount));
                                        }
                                        // Marks the item as written and reports it as sent. With
                                        // per-item sending on, expenseItemIds then holds just this
                                        // one ID.
                                        listEmpItemID.Add(onlineEmpDet.EmployeeExpenseItemID);
                                        string param3 = "{\"EmployeeExpenseItemID\":\"" + onlineEmpDet.EmployeeExpenseItemID + "\",\"userId\":\"" + userId + "\",\"ChequeNumber\":\"" + 9 + "\"}";
                                        updateData(APIUrl.updateQBListIdExpense, param3);
                                        expenseItemIds = expenseItemIds + onlineEmpDet.EmployeeExpenseItemID + ",";
                                    }
                                }
                                // With per-item card charges, each item of this expense is sent as
                                // soon as its line is built, inside the inner loop.
                                if (checkCC == 3 && objHome["SendCCEntryAsPerItem"] && onlineEmpDet.EmployeeExpenseID == empId)
                                {
                                    sendTransactionInQB(txnID, checkCC, expenseItemIds, requestSet);
                                    // Steps the bar only while the first expense is being
                                    // processed. Later expenses step when they begin.
                                    if ((x == 1) && shouldSync == true)
                                    {
                                        pbSyncProgressBar.PerformStep();
                                        pbSyncProgressBar.Refresh();
                                    }
                                }
                            }
                        }
                        // Bills and checks are sent here, once per group, after the scan. The
                        // grouped test on the right is false whenever checkCC is not 3 or per-item
                        // sending is off, so a card charge built as one transaction is also sent
                        // here. Per-item charges, already sent inside the loop, are not sent
                        // again.
                        if (checkCC == 1 || checkCC == 2 || (checkCC == 3 && objHome["SendCCEntryAsPerItem"]) == false)
                        {
                            sendTransactionInQB(txnID, checkCC, expenseItemIds, requestSet);
                            if ((x == 1) && shouldSync == true)
                            {
                                pbSyncProgressBar.PerformStep();
                                pbSyncProgressBar.Refresh();
                            }
                            // Another 100 ms pause on the UI thread after each group is sent.
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                // The labels are cleared and the bar hidden only when the loop completes. An
                // exception skips this and leaves them as they were.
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
                // Any exception from the API, from JSON parsing or from QBFC stops the remaining
                // items and is logged under "employeeexpenseitem". Items already reported as sent
                // stay reported.
                logExceptions(e, "employeeexpenseitem");
            }
        }
    }
}

/*
 * Each test builds a fresh Harness, sometimes editing the company file or the user's records
 * through its callbacks first. It then runs one download code (de, dt, d or di), or calls
 * initiateSyncDownload, and checks both sides: what QuickBooks left in h.QB, the QBTxnID or
 * invoice number written back to each web record, and the message box texts.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalveDor.Tests
{
    /// Each download from the web service into QuickBooks, run through Form1 as the program runs it.
    public class DownloadTests
    {
        /// <summary>
        /// Record compares values as text, so the int id is converted first; null comes back when
        /// no expense line has that item id.
        /// </summary>
        static JObject Line(Harness h, int id) => h.Record("Expenses", "EmployeeExpenseItemID", id.ToString());

        [Fact]
        public void ExpensesJobMakesOneTransactionPerExpenseReport()
        {
            using (var h = new Harness())
            {
                h.Run("de");
                var qb = h.QB;
                // Single demands exactly one bill: items 1 and 2 both land in it, as their shared
                // QBTxnID below shows.
                var bill = (JObject)qb["Bill"].Single();
                Assert.Equal("Office Depot", (string)bill["VendorRef"]["FullName"]);
                Assert.Equal(new[] { "Office Supplies", "Travel:Airfare" }, bill["ExpenseLineAddList"].Select(l => (string)l["AccountRef"]["FullName"]).OrderBy(a => a));
                Assert.Equal("Checking", (string)qb["Check"].Single()["AccountRef"]["FullName"]);
                Assert.Equal("AmEx Travel", (string)qb["CreditCardCharge"].Single()["PayeeEntityRef"]["FullName"]);
                Assert.Equal((string)bill["TxnID"], (string)Line(h, 1)["QBTxnID"]);
                Assert.Equal((string)bill["TxnID"], (string)Line(h, 2)["QBTxnID"]);
                Assert.Equal((string)qb["Check"][0]["TxnID"], (string)Line(h, 3)["QBTxnID"]);
                // Messages holds whole message box texts, so Contains needs this exact text as one
                // message, not as part of one.
                Assert.Contains("3 expense downloaded.", h.Messages);
            }
        }

        [Fact]
        public void TimesheetsJobMakesTimeTrackingEntries()
        {
            using (var h = new Harness())
            {
                h.Run("dt");
                var entries = h.QB["TimeTracking"];
                Assert.Equal(2, entries.Count());
                var anna = entries.Single(t => (string)t["EntityRef"]["FullName"] == "Anna Smith");
                Assert.Equal("PT3H30M0S", (string)anna["Duration"]);
                Assert.Equal("bsBillable", (string)anna["BillableStatus"]);
                Assert.Equal("Hourly Wage", (string)anna["PayrollItemWageRef"]["FullName"]);
                // A property that is absent reads as null, so Bob's entry carries no customer at
                // all rather than an empty one.
                Assert.Null(entries.Single(t => (string)t["EntityRef"]["FullName"] == "Bob Jones")["CustomerRef"]);
                Assert.Equal((string)anna["TxnID"], (string)h.Record("TimeSheets", "TimeSheetID", "1")["QBTxnID"]);
                Assert.Contains("2 timesheet downloaded.", h.Messages);
            }
        }

        [Fact]
        public void DownloadJobBringsTimesheetsAndExpenses()
        {
            using (var h = new Harness())
            {
                h.Run("d");
                // The combined code reports both counts in one message, timesheets first, with no
                // separator between them.
                Assert.Contains("2 timesheet downloaded.3 expense downloaded.", h.Messages);
                Assert.Equal(2, h.QB["TimeTracking"].Count());
                Assert.Single(h.QB["Bill"]);
            }
        }

        [Fact]
        public void InvoicesJobAddsTheInvoiceAndTheCreditMemoAndRecordsBoth()
        {
            using (var h = new Harness())
            {
                h.Run("di");
                var invoice = h.QB["Invoice"].Single();
                Assert.Equal("5001", (string)invoice["RefNumber"]);
                Assert.Equal("State Tax", (string)invoice["ItemSalesTaxRef"]["FullName"]);
                Assert.Equal(new[] { "Consulting", "Materials" }, invoice["ORInvoiceLineAddList"].Select(l => (string)l["InvoiceLineAdd"]["ItemRef"]["FullName"]));
                var header = h.User["Invoices"][0]["header"];
                Assert.Equal((int)invoice["TxnNumber"], (int)header["QBInvoiceNumber"]);
                var memo = h.QB["CreditMemo"].Single();
                Assert.Equal("Beta LLC", (string)memo["CustomerRef"]["FullName"]);
                var line = memo["ORCreditMemoLineAddList"].Single()["CreditMemoLineAdd"];
                Assert.Equal("Consulting", (string)line["ItemRef"]["FullName"]);
                Assert.Equal("Hours billed twice", (string)line["Desc"]);
                Assert.Equal(150, (double)line["ORRatePriceLevel"]["Rate"]);
                // The second web invoice record is the credit memo: its header gets the memo's
                // TxnID and no Failed mark.
                var memoHeader = h.User["Invoices"][1]["header"];
                Assert.Equal((string)memo["TxnID"], (string)memoHeader["QBTxnID"]);
                Assert.Null(memoHeader["Failed"]);
                Assert.Contains("2 Invoice downloaded.", h.Messages);
                // Progress labels count the two invoice records in order; the " of " filter drops
                // the other label texts.
                Assert.Equal(new[] { "1 of 2", "2 of 2" }, h.Labels.Where(l => l.Contains(" of ")));
            }
        }

        [Fact]
        public void AnotherProgramRunsADownloadThroughInitiateSyncDownload()
        {
            using (var h = new Harness())
            {
                // Called directly, without Application.Run; SyncStatus for "de" then holds 3, the
                // number of expenses downloaded.
                h.Show(form => form.initiateSyncDownload("1", "de"));
                Assert.Single(h.QB["Bill"]);
                Assert.Equal("3", (string)h.User["SyncStatus"]["de"]);
                Assert.Contains("3 expense downloaded.", h.Messages);
            }
        }

        [Theory]
        [InlineData("Nobody Inc")]
        [InlineData(@"Nobody\Inc")]
        public void ExpenseThatQuickBooksRefusesIsSetBackAndLogged(string vendor)
        {
            // The third expense line gets a vendor name that QuickBooks refuses, once plain and
            // once with a backslash.
            using (var h = new Harness(user: u => u["Expenses"][2]["VendorName"] = vendor))
            {
                h.Run("de");
                Assert.Empty(h.QB["Check"]);
                // The refused line is set back, with ChequeNumber emptied and no QBTxnID, while an
                // error record quoting the vendor name is logged.
                Assert.Equal("", (string)Line(h, 3)["ChequeNumber"]);
                Assert.Null(Line(h, 3)["QBTxnID"]);
                var error = h.User["Errors"].Single();
                Assert.Equal("employeeexpenseitem", (string)error["entity"]);
                Assert.Equal("2", (string)error["tleid"]);
                Assert.Contains(vendor, (string)error["error"]);
                // Item 1 still went through, so one refusal does not stop the other lines.
                Assert.NotNull(Line(h, 1)["QBTxnID"]);
            }
        }

        [Theory]
        [InlineData("Bill", 1, null)]
        [InlineData("Check", 2, "Checking")]
        [InlineData("CreditCardCharge", 3, "Credit Card")]
        public void ExpenseAlreadyOnTheWayIsFoundInQuickBooksInsteadOfAddedAgain(string kind, int billCheckCC, string account)
        {
            // Two matching transactions sit in the list the expense goes to: noMemo comes first
            // and has no Memo and a different TxnID, while existing has Memo "Report 1".
            var existing = new JObject { ["TxnID"] = "77-1700000000", ["TxnNumber"] = 1, ["TxnDate"] = new DateTime(2026, 11, 20), ["Memo"] = "Report 1", ["RefNumber"] = "1",
                [kind == "Bill" ? "VendorRef" : "PayeeEntityRef"] = new JObject { ["FullName"] = "Office Depot" } };
            if (account != null)
                existing["AccountRef"] = new JObject { ["FullName"] = account };
            var noMemo = (JObject)existing.DeepClone();
            noMemo["TxnID"] = "76-1700000000";
            noMemo.Remove("Memo");
            using (var h = new Harness(company: qb => qb[kind] = new JArray(noMemo, existing), user: u =>
            {
                // Only the first expense line stays, with BillCheckCC 1, 2 or 3 choosing bill,
                // check or credit card charge as in the InlineData rows, and ChequeNumber preset
                // to 9.
                u["Expenses"] = new JArray(u["Expenses"][0]);
                u["Expenses"][0]["BillCheckCC"] = billCheckCC;
                u["Expenses"][0]["CCAccountName"] = account;
                u["Expenses"][0]["ChequeNumber"] = "9";
            }))
            {
                h.Run("de");
                // Nothing is added, and the line takes the TxnID of the copy with the memo, not
                // the first copy; ChequeNumber is overwritten with that TxnID as well.
                Assert.Equal(2, h.QB[kind].Count());
                Assert.Equal("77-1700000000", (string)Line(h, 1)["QBTxnID"]);
                Assert.Equal("77-1700000000", (string)Line(h, 1)["ChequeNumber"]);
            }
        }

        [Fact]
        public void CreditCardExpensesSentPerItemMakeOneChargePerLine()
        {
            using (var h = new Harness(user: u =>
            {
                // Two more lines copy the fourth one: item 5 keeps its EmployeeExpenseID, and item
                // 6 moves to EmployeeExpenseID 4.
                u["Home"]["SendCCEntryAsPerItem"] = true;
                var lines = (JArray)u["Expenses"];
                lines.Add(new JObject((JObject)lines[3]) { ["EmployeeExpenseItemID"] = 5, ["ExpenseAmount"] = 80.0 });
                lines.Add(new JObject((JObject)lines[3]) { ["EmployeeExpenseID"] = 4, ["EmployeeExpenseItemID"] = 6, ["ExpenseAmount"] = 90.0, ["Memo"] = "Report 4" });
            }))
            {
                h.Run("de");
                var charges = h.QB["CreditCardCharge"];
                // There are three charges for three lines even where two share an
                // EmployeeExpenseID; each charge's first expense line holds the amount of the web
                // line that names it by QBTxnID.
                Assert.Equal(3, charges.Count());
                foreach (var id in new[] { 4, 5, 6 })
                    Assert.Equal((double)Line(h, id)["ExpenseAmount"], (double)charges.Single(c => (string)c["TxnID"] == (string)Line(h, id)["QBTxnID"])["ExpenseLineAddList"][0]["Amount"]);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void TimesheetLineOfAnInvoiceIsDescribedWithItsInvoicePeriod(int template)
        {
            // InvoiceTemplateID 1 writes the timesheet line's period as one date, and 0 writes it
            // as a from-to range.
            using (var h = new Harness(user: u => u["Invoices"][0]["header"]["InvoiceTemplateID"] = template))
            {
                h.Run("di");
                // The range uses DateTime's default ToString, so it carries the time, depends on
                // the current culture, and runs into "to " with no space.
                string period = template == 1 ? "11/23/2026" : new DateTime(2026, 11, 22) + "to " + new DateTime(2026, 11, 28);
                Assert.Equal("Anna Smith, Acme Corp:Website Redesign, " + period + " : Wireframes",
                    (string)h.QB["Invoice"][0]["ORInvoiceLineAddList"][0]["InvoiceLineAdd"]["Desc"]);
            }
        }

        [Fact]
        public void CanadianCompanyTaxesTheInvoiceByItsSalesTaxCode()
        {
            // With Country CA and the header's TaxGroup naming a GST sales tax code, the invoice
            // is taxed through CustomerSalesTaxCodeRef instead of the ItemSalesTaxRef that the
            // other invoice test expects.
            using (var h = new Harness(
                company: qb => { qb["Country"] = "CA"; ((JArray)qb["SalesTaxCode"]).Add(new JObject { ["ListID"] = "GST-1", ["Name"] = "GST", ["FullName"] = "GST", ["IsActive"] = true, ["TimeModified"] = new DateTime(2025, 1, 1) }); },
                user: u => u["Invoices"][0]["header"]["TaxGroup"] = "GST"))
            {
                h.Run("di");
                var invoice = h.QB["Invoice"].Single();
                Assert.Equal("GST", (string)invoice["CustomerSalesTaxCodeRef"]["FullName"]);
                Assert.Null(invoice["ItemSalesTaxRef"]);
            }
        }
    }
}

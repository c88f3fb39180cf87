/*
 * Runs the "s" code and matches the two sides by ids. A web record that reached QuickBooks must
 * hold, as QBListID, the ListID of the company record found by FullName, and that record must
 * carry the web values. Each case starts from the sample with one change: records with only some
 * fields, names QuickBooks already has, an inactive customer in the way, or an empty list.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalveDor.Tests
{
    /// The full sync: every list up to the web service, then the records made on the web side down into QuickBooks (reverseSync is 1).
    public class ReverseSyncTests
    {
        /// <summary>
        /// Looks up a company record by FullName; gives null when it is absent and throws when two
        /// records share the name.
        /// </summary>
        static JObject Named(JObject qb, string list, string fullName) => qb[list].Cast<JObject>().SingleOrDefault(r => (string)r["FullName"] == fullName);

        [Fact]
        public void FullSyncSendsEveryListThenPushesTheWebSidesNewRecordsIntoQuickBooks()
        {
            using (var h = new Harness())
            {
                h.Run("s", invoiceUser: true);
                // Each of these lists has at least one web record that came back with a QBListID.
                foreach (var list in new[] { "Projects", "Employees", "Vendors", "Classes", "Accounts", "Tasks", "SalesReps", "TaxRates", "PaymentTerms" })
                    Assert.NotEmpty(h.User[list].Where(r => r["QBListID"] != null));
                Assert.Contains("Sync Complete", h.Messages);
                var qb = h.QB;
                var job = Named(qb, "Customer", "Omega Holdings:Mobile App");
                // Web project 2 was added as a job: its ParentRef is the ListID of the customer
                // Omega Holdings, and the project holds the job's ListID.
                Assert.Equal((string)Named(qb, "Customer", "Omega Holdings")["ListID"], (string)job["ParentRef"]["ListID"]);
                Assert.Equal((string)job["ListID"], (string)h.Record("Projects", "ProjectID", "2")["QBListID"]);
                Assert.Equal((string)Named(qb, "Employee", "Dora Lane")["ListID"], (string)h.Record("Employees", "EmployeeID", "1")["QBListID"]);
                Assert.Equal((string)Named(qb, "Vendor", "Paper Plus")["ListID"], (string)h.Record("Vendors", "VendorID", "1")["QBListID"]);
                Assert.Equal((string)Named(qb, "Class", "South")["ListID"], (string)h.Record("Classes", "ClassRowID", "1")["QBListID"]);
                Assert.Equal("atExpense", (string)Named(qb, "Account", "Software")["AccountType"]);
                Assert.Equal((string)Named(qb, "Account", "Software")["ListID"], (string)h.Record("Accounts", "AccountID", "1")["QBListID"]);
                // The web task Coaching became a service item whose sales-or-purchase account is
                // Consulting Income, and task 2 became a wage payroll item.
                Assert.Equal("Consulting Income", (string)Named(qb, "ItemService", "Coaching")["ORSalesPurchase"]["SalesOrPurchase"]["AccountRef"]["FullName"]);
                Assert.Equal((string)Named(qb, "PayrollItemWage", "Overtime Wage")["ListID"], (string)h.Record("Tasks", "TaskID", "2")["QBListID"]);
                // Errors stays absent, not just empty, when nothing failed.
                Assert.Null(h.User["Errors"]);
            }
        }

        [Fact]
        public void EachWebSideRecordGoesToQuickBooksWithItsOwnValuesOnly()
        {
            using (var h = new Harness(user: u =>
            {
                // Mobile App, with a description and a begin date, comes just before Sigma Studio,
                // which has neither; Finn likewise precedes Gail, and Petty Cash precedes Refunds.
                // A value left over from the previous record would therefore show up on the next
                // one.
                u["Projects"] = JArray.Parse(@"[{ProjectID:1,Status:true,ProjectName:'Omega Holdings',FullName:'Omega Holdings',SubLevel:0},
                    {ProjectID:2,Status:true,ProjectName:'Mobile App',FullName:'Omega Holdings:Mobile App',SubLevel:1,BeginDate:'2026-12-01',Description:'App build'},
                    {ProjectID:3,Status:true,ProjectName:'Sigma Studio',FullName:'Sigma Studio',SubLevel:0},
                    {ProjectID:4,Status:true,ProjectName:'Brand Refresh',FullName:'Sigma Studio:Brand Refresh',SubLevel:1}]");
                u["Employees"] = JArray.Parse(@"[{EmployeeID:1,Status:true,FullName:'Finn Hale',FirstName:'Finn',LastName:'Hale',Type:'Regular',HireDate:'2026-12-01'},
                    {EmployeeID:2,Status:true,FullName:'Gail Park',FirstName:'Gail',LastName:'Park'}]");
                u["Accounts"] = JArray.Parse(@"[{AccountID:1,Status:true,AccountName:'Petty Cash',AccountFullName:'Petty Cash',AssetType:'Bank',AccountBalance:50},
                    {AccountID:2,Status:true,AccountName:'Refunds',AccountFullName:'Refunds',AssetType:'Income'}]");
            }))
            {
                h.Run("s");
                var qb = h.QB;
                var sigma = Named(qb, "Customer", "Sigma Studio");
                Assert.Null(sigma["ParentRef"]);
                Assert.Null(sigma["JobDesc"]);
                Assert.Null(sigma["JobStartDate"]);
                // Sigma Studio's job still finds Sigma Studio as its parent, not Omega Holdings.
                Assert.Equal((string)sigma["ListID"], (string)Named(qb, "Customer", "Sigma Studio:Brand Refresh")["ParentRef"]["ListID"]);
                var gail = Named(qb, "Employee", "Gail Park");
                Assert.Null(gail["EmployeeType"]);
                Assert.Null(gail["HiredDate"]);
                Assert.Equal((string)gail["ListID"], (string)h.Record("Employees", "EmployeeID", "2")["QBListID"]);
                // AssetType "Income" maps to atIncome, and only the account that gave a balance
                // gets an OpenBalance.
                Assert.Equal("atIncome", (string)Named(qb, "Account", "Refunds")["AccountType"]);
                Assert.Null(Named(qb, "Account", "Refunds")["OpenBalance"]);
                Assert.Equal(50, (double)Named(qb, "Account", "Petty Cash")["OpenBalance"]);
                Assert.Null(h.User["Errors"]);
            }
        }

        [Fact]
        public void FullSyncGoesOnPastACustomerItCannotReadBackAndPastAnEmptyList()
        {
            // QuickBooks already holds an inactive customer named Omega Holdings, and the web
            // Classes list is empty.
            using (var h = new Harness(
                company: qb => ((JArray)qb["Customer"]).Add(new JObject { ["ListID"] = "OLD-1", ["EditSequence"] = "1", ["Name"] = "Omega Holdings", ["FullName"] = "Omega Holdings", ["IsActive"] = false, ["TimeModified"] = new System.DateTime(2025, 1, 1) }),
                user: u => u["Classes"] = new JArray()))
            {
                h.Run("s");
                var qb = h.QB;
                // The job is placed under that existing inactive customer, OLD-1. That customer
                // costs exactly one error record, and its last status label reads as an error
                // rather than a success.
                Assert.Equal("OLD-1", (string)Named(qb, "Customer", "Omega Holdings:Mobile App")["ParentRef"]["ListID"]);
                Assert.Single(h.User["Errors"]);
                Assert.Equal("Error in syncing Omega Holdings", h.Labels.Last(l => l == "Error in syncing Omega Holdings" || l == "Omega Holdings synced successfully"));
                // Lists after the failure and after the empty Classes list still sync, as the
                // account's QBListID shows.
                Assert.Equal((string)Named(qb, "Account", "Software")["ListID"], (string)h.Record("Accounts", "AccountID", "1")["QBListID"]);
                Assert.Contains("Sync Complete", h.Messages);
            }
        }

        [Fact]
        public void RecordWhoseNameQuickBooksAlreadyHasIsReadBackInsteadOfAdded()
        {
            // QuickBooks holds two inactive service items, Legacy and Classic Legacy, and the web
            // side adds a class Admin and a task Legacy, both names QuickBooks already uses.
            using (var h = new Harness(
                company: qb =>
                {
                    ((JArray)qb["ItemService"]).Add(new JObject { ["ListID"] = "LEG-1", ["EditSequence"] = "1", ["Name"] = "Legacy", ["FullName"] = "Legacy", ["IsActive"] = false, ["TimeModified"] = new System.DateTime(2025, 1, 1) });
                    ((JArray)qb["ItemService"]).Add(new JObject { ["ListID"] = "LEG-0", ["EditSequence"] = "1", ["Name"] = "Classic Legacy", ["FullName"] = "Classic Legacy", ["IsActive"] = false, ["TimeModified"] = new System.DateTime(2025, 1, 1) });
                },
                user: u =>
                {
                    ((JArray)u["Classes"]).Add(new JObject { ["ClassRowID"] = 2, ["Status"] = true, ["ClassName"] = "Admin", ["FullName"] = "Admin" });
                    ((JArray)u["Tasks"]).Add(new JObject { ["TaskID"] = 3, ["TaskType"] = 1, ["Status"] = true, ["TaskName"] = "Legacy", ["FullName"] = "Legacy", ["AccountName"] = "Consulting Income" });
                }))
            {
                h.Run("s");
                Assert.Single(h.QB["Class"].Where(c => (string)c["FullName"] == "Admin"));
                Assert.Single(h.QB["ItemService"].Where(c => (string)c["FullName"] == "Legacy"));
                // The task takes LEG-1, the item whose FullName is exactly Legacy, and not LEG-0,
                // whose name only contains it.
                Assert.Equal("LEG-1", (string)h.User["Tasks"].Single(t => (string)t["FullName"] == "Legacy" && t["QBListID"] != null)["QBListID"]);
                Assert.Null(h.User["Errors"]);
                // The web class Admin is left without a QBListID, even though no second Admin was
                // added.
                Assert.Null(h.Record("Classes", "ClassRowID", "2")["QBListID"]);
            }
        }
    }
}

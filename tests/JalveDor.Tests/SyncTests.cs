/*
 * Runs the upload codes through a fresh Harness each and checks which web-side records came back
 * with a QBListID, and with which values. Tests change the sample company or the user's Home
 * settings first: a last sync date makes a run send only records modified later, while a null or
 * empty date sends everything. Names returns the sorted values of synced records so that
 * assertions ignore order, and AssertParent ties a child's ParentRefId to its parent's QBListID.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalveDor.Tests
{
    /// Each sync job from QuickBooks up to the web service, run through Form1 as the program runs it.
    public class SyncTests
    {
        static string[] Names(Harness h, string list, string field = "FullName") =>
            h.User[list].Where(r => r["QBListID"] != null).Select(r => (string)r[field]).OrderBy(n => n).ToArray();

        /// <summary>
        /// Both records are found by FullName; a missing one makes the lookup null and the indexer
        /// throw.
        /// </summary>
        static void AssertParent(Harness h, string list, string child, string parent) =>
            Assert.Equal((string)h.Record(list, "FullName", parent)["QBListID"], (string)h.Record(list, "FullName", child)["ParentRefId"]);

        [Fact]
        public void CustomersJobSendsSalesRepsCustomersJobsAndTerms()
        {
            using (var h = new Harness(company: qb =>
            {
                // A job description with a line break and a backslash, and a term name with
                // quotes, must reach the service unchanged, as the last checks show.
                qb["Customer"].First(c => (string)c["Name"] == "Website Redesign")["JobDesc"] = "New web site\r\nfiles in C:\\web";
                qb["StandardTerms"][0]["Name"] = "Net 30 \"early\"";
            }))
            {
                // The customers code also sends sales reps and payment terms; the payment terms
                // are then told apart by NetDueDays.
                h.Run("p", invoiceUser: true);
                Assert.Equal(new[] { "Acme Corp", "Acme Corp:Website Redesign", "Beta LLC", "Beta LLC:Audit 2025", "Epsilon Ltd", "Gamma Inc", "Zeta Partners" }, Names(h, "Projects"));
                AssertParent(h, "Projects", "Acme Corp:Website Redesign", "Acme Corp");
                Assert.Equal("1 Main St", (string)h.Record("Projects", "FullName", "Acme Corp")["BillAddress1"]);
                Assert.Equal(new[] { "JD" }, Names(h, "SalesReps", "Initials"));
                Assert.Equal(new[] { "15", "30" }, Names(h, "PaymentTerms", "NetDueDays"));
                Assert.Equal("New web site\r\nfiles in C:\\web", (string)h.Record("Projects", "FullName", "Acme Corp:Website Redesign")["Description"]);
                Assert.Equal("Net 30 \"early\"", (string)h.Record("PaymentTerms", "NetDueDays", "30")["Description"]);
                Assert.Null(h.User["Errors"]);
            }
        }

        /// <summary>
        /// A missing and an empty last sync date both make the run send every employee.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void EmployeesJobSendsEmployeesAndOtherNames(string lastSync)
        {
            using (var h = new Harness(user: u => u["Home"]["EmployeeLastSyncDate"] = lastSync))
            {
                h.Run("e");
                Assert.Equal(new[] { "Anna Smith", "Bob Jones", "Owner Draw" }, Names(h, "Employees"));
                Assert.Equal("Regular - Hourly", (string)h.Record("Employees", "FullName", "Anna Smith")["Type"]);
                // Owner Draw is sent among the employees, marked by OtherFlag1 "1".
                Assert.Equal("1", (string)h.Record("Employees", "FullName", "Owner Draw")["OtherFlag1"]);
            }
        }

        [Theory]
        [InlineData("v")]
        [InlineData("ta")]
        public void VendorsJobSendsVendorsAndSalesTaxItems(string entity)
        {
            using (var h = new Harness(company: qb =>
            {
                var staples = qb["Vendor"].First(v => (string)v["Name"] == "Staples");
                // QuickBooks' AltPhone must come through as the service's AltPhoneNo.
                staples["AltPhone"] = "555-0142";
                staples["AltContact"] = "Sam Lee";
            }))
            {
                h.Run(entity);
                Assert.Equal(new[] { "AmEx Travel", "City Power", "Office Depot", "Staples" }, Names(h, "Vendors"));
                Assert.Equal("555-0142", (string)h.Record("Vendors", "FullName", "Staples")["AltPhoneNo"]);
                var tax = h.User["TaxRates"].Single();
                Assert.Equal("State Tax", (string)tax["TaxItemName"]);
                // The tax item names its vendor by the service's VendorID for City Power, not by a
                // QuickBooks ListID.
                Assert.Equal((string)h.Record("Vendors", "FullName", "City Power")["VendorID"], (string)tax["VendorID"]);
            }
        }

        [Fact]
        public void ClassesJobSendsEachClassWithItsParent()
        {
            using (var h = new Harness())
            {
                h.Run("c");
                Assert.Contains("Sync Complete", h.Messages);
                Assert.Equal(new[] { "Admin", "Field", "Field:North" }, Names(h, "Classes"));
                AssertParent(h, "Classes", "Field:North", "Field");
            }
        }

        [Fact]
        public void AccountsJobSendsActiveAccounts()
        {
            using (var h = new Harness())
            {
                h.Run("a");
                // Seven accounts arrive, and Old Expenses is not among them.
                Assert.Equal(7, Names(h, "Accounts", "AccountFullName").Length);
                Assert.DoesNotContain("Old Expenses", Names(h, "Accounts", "AccountFullName"));
                // The account named Credit Card is sent with AssetType CreditCard, and the
                // sub-account Travel:Airfare points at Travel's QBListID.
                Assert.Equal("CreditCard", (string)h.User["Accounts"].Single(a => (string)a["AccountName"] == "Credit Card")["AssetType"]);
                Assert.Equal((string)h.User["Accounts"].Single(a => (string)a["AccountFullName"] == "Travel")["QBListID"],
                    (string)h.User["Accounts"].Single(a => (string)a["AccountFullName"] == "Travel:Airfare")["ParentRefId"]);
            }
        }

        [Fact]
        public void AccountChangedSinceTheLastSyncIsSentOnceAmongAccountsThatDidNotChange()
        {
            using (var h = new Harness(
                company: qb => qb["Account"].First(a => (string)a["Name"] == "Office Supplies")["TimeModified"] = new DateTime(2025, 3, 2),
                user: u =>
                {
                    u["Home"]["GLAccountsLastSyncDate"] = "2025-03-01 09:00";
                    ((JArray)u["Projects"]).Add(new JObject { ["ProjectID"] = 9, ["FullName"] = "Gamma Inc", ["QBListID"] = "80000005-1700000000" });
                }))
            {
                h.Run("a");
                // Only Office Supplies was sent; the label counts one of one and never goes past
                // the total.
                Assert.Equal(new[] { "Office Supplies" }, Names(h, "Accounts", "AccountFullName"));
                Assert.Contains("Syncing Accounts: (1 of 1)", h.Labels);
                Assert.DoesNotContain("Syncing Accounts: (2 of 1)", h.Labels);
            }
        }

        [Theory]
        [InlineData("t")]
        [InlineData("pt")]
        public void ItemsJobSendsAccountsThenEveryKindOfItem(string entity)
        {
            using (var h = new Harness())
            {
                h.Run(entity);
                Assert.Equal(7, Names(h, "Accounts", "AccountFullName").Length);
                // Counts the synced tasks per TaskType: 6 of type 1, 2 of type 3, 2 of type 4 and
                // 1 of type 5; a type with none would make the dictionary lookup throw.
                var types = h.User["Tasks"].Where(t => t["QBListID"] != null).GroupBy(t => (string)t["TaskType"]).ToDictionary(g => g.Key, g => g.Count());
                Assert.Equal(new[] { 6, 2, 2, 1 }, new[] { types["1"], types["3"], types["4"], types["5"] });
                AssertParent(h, "Tasks", "Consulting:Senior", "Consulting");
                Assert.Equal("Consulting Income", (string)h.Record("Tasks", "FullName", "Consulting")["AccountName"]);
            }
        }

        [Fact]
        public void ListOfEntitiesSyncsOnlyThoseNamed()
        {
            using (var h = new Harness())
            {
                // A comma-separated code runs just the named jobs, so projects and accounts stay
                // unsynced.
                h.Run("c,v");
                Assert.Equal(3, Names(h, "Classes").Length);
                Assert.Equal(4, Names(h, "Vendors").Length);
                Assert.Empty(Names(h, "Projects"));
                Assert.Empty(Names(h, "Accounts", "AccountFullName"));
            }
        }

        [Theory]
        [InlineData("Customer", "p", "Projects", "CustomerLastSyncDate", "Acme Corp", "Ace Acme Corp")]
        [InlineData("Class", "c", "Classes", "ClassesLastSyncDate", "Field", "Airfield")]
        [InlineData("Account", "a", "Accounts", "GLAccountsLastSyncDate", "Travel", "Air Travel")]
        [InlineData("ItemService", "t", "Tasks", "TaskLastSyncDate", "Consulting", "Brand Consulting")]
        [InlineData("ItemNonInventory", "t", "Tasks", "TaskLastSyncDate", "Supplies", "Craft Supplies")]
        public void ChildWhoseParentIsNotOnTheServiceSendsTheParentFirst(string qbList, string entity, string list, string lastSync, string parent, string otherName)
        {
            string parentId = null;
            using (var h = new Harness(
                company: qb =>
                {
                    var rows = (JArray)qb[qbList];
                    var p = (JObject)rows.First(r => (string)r["FullName"] == parent);
                    parentId = (string)p["ListID"];
                    // new JObject(p) copies every property of the parent, so OTHER-1, whose name
                    // contains the parent's name, keeps the parent's TimeModified. Only CHILD-1,
                    // modified five minutes ago, is newer than the last sync an hour back.
                    rows.Add(new JObject(p) { ["ListID"] = "OTHER-1", ["Name"] = otherName, ["FullName"] = otherName });
                    rows.Add(new JObject(p) { ["ListID"] = "CHILD-1", ["Name"] = "New", ["FullName"] = parent + ":New", ["Sublevel"] = 1, ["TimeModified"] = DateTime.Now.AddMinutes(-5),
                        ["ParentRef"] = new JObject { ["ListID"] = parentId, ["FullName"] = parent } });
                },
                user: u =>
                {
                    u["Home"][lastSync] = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm");
                    ((JArray)u["Projects"]).Add(new JObject { ["ProjectID"] = 9, ["FullName"] = "Gamma Inc", ["QBListID"] = "80000005-1700000000" });
                }))
            {
                h.Run(entity);
                // The child is sent with its parent's ListID, the unchanged parent is sent once,
                // and the similarly named record stays behind; Projects counts 3 because of the
                // Gamma Inc record added above.
                Assert.Equal(parentId, (string)h.User[list].Single(r => (string)r["QBListID"] == "CHILD-1")["ParentRefId"]);
                Assert.Single(h.User[list], r => (string)r["QBListID"] == parentId);
                Assert.DoesNotContain(h.User[list], r => (string)r["QBListID"] == "OTHER-1");
                Assert.Equal(list == "Projects" ? 3 : 2, h.User[list].Count(r => r["QBListID"] != null));
            }
        }

        [Fact]
        public void CustomerThatCannotBeSentKeepsTheLastSyncDateForTheNextRun()
        {
            string since = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm");
            // A sub-job at level 2 under Website Redesign is the only customer changed since the
            // last sync.
            using (var h = new Harness(
                company: qb => ((JArray)qb["Customer"]).Add(new JObject { ["ListID"] = "80000009-1700000000", ["EditSequence"] = "1", ["Name"] = "Phase 2", ["FullName"] = "Acme Corp:Website Redesign:Phase 2",
                    ["IsActive"] = true, ["TimeModified"] = DateTime.Now.AddMinutes(-5), ["Sublevel"] = 2, ["ParentRef"] = new JObject { ["ListID"] = "80000003-1700000000", ["FullName"] = "Acme Corp:Website Redesign" } }),
                user: u =>
                {
                    u["Home"]["CustomerLastSyncDate"] = since;
                    ((JArray)u["Projects"]).Add(new JObject { ["ProjectID"] = 9, ["FullName"] = "Gamma Inc", ["QBListID"] = "80000005-1700000000" });
                }))
            {
                h.Run("p");
                // Nothing besides the seeded Gamma Inc record gets a QBListID, and
                // CustomerLastSyncDate keeps its old value, so the next run looks back as far
                // again.
                Assert.Equal(new[] { "Gamma Inc" }, Names(h, "Projects"));
                Assert.Equal(since, (string)h.User["Home"]["CustomerLastSyncDate"]);
            }
        }

        [Fact]
        public void PagingSendsEveryRecordOnceWhenPagesAreFull()
        {
            using (var h = new Harness(company: qb =>
            {
                // Six vendors join the four in the sample, ten in all, each using its name as its
                // ListID.
                foreach (var name in new[] { "Ace Supply", "Bolt Hardware", "Cargo Freight", "Dyno Parts", "Echo Print", "Flux Energy" })
                    ((JArray)qb["Vendor"]).Add(new JObject { ["ListID"] = name, ["EditSequence"] = "1", ["Name"] = name, ["FullName"] = name, ["IsActive"] = true, ["TimeModified"] = new DateTime(2025, 4, 1) });
            }))
            {
                h.Run("v");
                // Ten distinct names and ten synced records mean that no vendor was sent twice or
                // skipped across pages.
                Assert.Equal(10, Names(h, "Vendors").Distinct().Count());
                Assert.Equal(10, h.User["Vendors"].Count(v => v["QBListID"] != null));
            }
        }

        [Fact]
        public void SecondRunSendsOnlyWhatChangedSinceTheLastSync()
        {
            using (var h = new Harness())
            {
                // The first run records ClassesLastSyncDate, which the second run uses.
                h.Run("c");
                Assert.NotNull((string)h.User["Home"]["ClassesLastSyncDate"]);
                // Record returns the service's live object, so this edits the web record directly
                // while Field stays unchanged in QuickBooks.
                h.Record("Classes", "FullName", "Field")["ClassName"] = "changed on the web";
                // QB parses a new copy each time, so the renamed Admin class must be written back
                // to the file before the second run.
                var qb = h.QB;
                var admin = qb["Class"].First(c => (string)c["Name"] == "Admin");
                admin["Name"] = admin["FullName"] = "Administration";
                admin["TimeModified"] = DateTime.Now;
                System.IO.File.WriteAllText(h.CompanyFile, qb.ToString());
                h.Run("c");
                // The second run updates the web record holding Admin's ListID with the new name,
                // and leaves the web edit to Field alone because Field did not change in
                // QuickBooks.
                Assert.Equal("Administration", (string)h.User["Classes"].Single(c => (string)c["QBListID"] == (string)admin["ListID"])["ClassName"]);
                Assert.Equal("changed on the web", (string)h.Record("Classes", "FullName", "Field")["ClassName"]);
            }
        }
    }
}

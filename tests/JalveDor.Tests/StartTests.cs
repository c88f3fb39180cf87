using JalveDor.Data;
using Xunit;

namespace JalveDor.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutACompleteLinkFormClosesWithoutSyncing()
        {
            using (var h = new Harness())
            {
                Global.fromApplication = false;
                Global.runForm2 = false;
                h.Show(form => System.Windows.Forms.Application.Run(form));
                Assert.True(Global.runForm2);
                Assert.Null(h.User["SyncStatus"]);
                Assert.Null((string)h.User["Home"]["ClassesLastSyncDate"]);
            }
        }

        [Fact]
        public void ClassesJobSendsEachClassWithItsParent()
        {
            using (var h = new Harness())
            {
                h.Run("c");
                Assert.Contains("Sync Complete", h.Messages);
                var north = h.Record("Classes", "FullName", "Field:North");
                Assert.Equal((string)h.Record("Classes", "FullName", "Field")["QBListID"], (string)north["ParentRefId"]);
            }
        }
    }
}

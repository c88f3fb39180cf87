/*
 * With fromApplication off, Form1 runs as if started by hand, and the test expects it to set
 * runForm2 and close without writing any SyncStatus or last sync date.
 */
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
    }
}

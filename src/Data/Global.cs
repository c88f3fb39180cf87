/*
 * Process-wide static flags and strings that any code may read or change; they start false or
 * null.
 */
namespace JalveDor.Data
{
    public static class Global
    {
        public static bool fromApplication;
        public static string toolId;
        public static string toolEntity;
        public static bool runForm2;
        public static bool InvoiceUser;
        public static bool IsDownloadCompleted;
    }
}

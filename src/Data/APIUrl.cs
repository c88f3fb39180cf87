/*
 * Builds the address of every remote endpoint by appending a fixed endpoint name to one base
 * address taken from the application's configuration, and exposes each address as a public static
 * string. All values are computed once, when the class is first used, and nothing here sends a
 * request.
 */
using System.Configuration;

namespace JalveDor.Data
{
    public static class APIUrl
    {
        /// <summary>
        /// Read from the appSettings key apiUrl. Names are appended with no separator, so the
        /// configured base must end with its own slash. A missing key gives null, and concatenation
        /// then yields the bare name, such as getUserId, rather than failing.
        /// </summary>
        static readonly string api = ConfigurationManager.AppSettings["apiUrl"];

        /// <summary>
        /// Static initializers run in textual order, so api is already set when these are built;
        /// declaring one of these above api would leave its base null. The fields are not readonly,
        /// so any code may reassign an address at run time.
        /// </summary>
        public static string getUserId = api + "getUserId";
        public static string getHomeInfo = api + "getHomeInfo";
        public static string emptyDb = api + "emptyDb";
        public static string saveQbFilePath = api + "saveQbFilePath";
        public static string updateSyncStatus = api + "updateSyncStatus";
        public static string updateLastSyncDate = api + "updateLastSyncDate";
        public static string logError = api + "logError";
        public static string logErrorFile = api + "logErrorFile";
        public static string addCust = api + "addCust";
        public static string addEmp = api + "addEmp";
        public static string addVen = api + "addVen";
        public static string addClass = api + "addClass";
        public static string addAcc = api + "addAcc";
        public static string addTask = api + "addTask";
        public static string addSalesRep = api + "addSalesRep";
        public static string addTaxRate = api + "addTaxRate";
        public static string addpaymentterms = api + "addpaymentterms";
        public static string GetVendorDetails = api + "GetVendorDetails";
        public static string getCust = api + "getCust";
        public static string getEmp = api + "getEmp";
        public static string getVen = api + "getVen";
        public static string getClasses = api + "getClasses";
        public static string getAccount = api + "getAccount";
        public static string getTask = api + "getTask";
        public static string updateCustQbListId = api + "updateCustQbListId";
        public static string updateEmpQBListID = api + "updateEmpQBListID";
        public static string updateVenQBListID = api + "updateVenQBListID";
        public static string updateClassQBListID = api + "updateClassQBListID";
        public static string updateAccountQBListID = api + "updateAccountQBListID";
        public static string updateTaskQBListID = api + "updateTaskQBListID";
        public static string getExpense = api + "getExpense";
        public static string updateExpense = api + "updateExpense";
        public static string updateQBListIdExpense = api + "updateQBListIdExpense";
        public static string GetMemorizePreferenceStatus = api + "GetMemorizePreferenceStatus";
        public static string getTime = api + "getTime";
        public static string updateTime = api + "updateTime";
        public static string getInvoice = api + "getInvoice";
        public static string UpdateStatusByQbuser = api + "UpdateStatusByQbuser";
        public static string UpdateInvoiceStatus = api + "UpdateInvoiceStatus";
        public static string UpdateInvoice = api + "UpdateInvoice";
    }
}

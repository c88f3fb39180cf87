// Stand-in for the company's web service (the APIUrl endpoints that Form1 posts to through updateData).
// It keeps each user's records in memory, loaded from a JSON data file and written back after every
// request. The service knows its caller from the last request that named a user, as a session would.
// Run: mono EZServer.exe PREFIX DATAFILE (PREFIX being the apiUrl setting), or start it in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EZServer
{
    public class Server
    {
        static readonly Dictionary<string, string[]> Lists = new Dictionary<string, string[]>
        {
            ["Cust"] = new[] { "Projects", "ProjectID" }, ["Emp"] = new[] { "Employees", "EmployeeID" }, ["Ven"] = new[] { "Vendors", "VendorID" },
            ["Class"] = new[] { "Classes", "ClassRowID" }, ["Classes"] = new[] { "Classes", "ClassRowID" }, ["Acc"] = new[] { "Accounts", "AccountID" },
            ["Account"] = new[] { "Accounts", "AccountID" }, ["Task"] = new[] { "Tasks", "TaskID" }, ["SalesRep"] = new[] { "SalesReps", "SalesRepID" },
            ["TaxRate"] = new[] { "TaxRates", "TaxRateID" }, ["paymentterms"] = new[] { "PaymentTerms", "PaymentTermsID" },
        };
        static readonly Dictionary<string, string> SyncDates = new Dictionary<string, string>
        {
            ["customer"] = "CustomerLastSyncDate", ["employee"] = "EmployeeLastSyncDate", ["vendor"] = "VendorLastSyncDate",
            ["class"] = "ClassesLastSyncDate", ["account"] = "GLAccountsLastSyncDate", ["task"] = "TaskLastSyncDate",
        };

        readonly HttpListener listener = new HttpListener();
        readonly string dataFile;
        public readonly JObject Data;
        JObject current;

        public Server(string prefix, string dataFile)
        {
            this.dataFile = dataFile;
            Data = JObject.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            new Server(args[0], args[1]).Start();
            Console.WriteLine("EZServer listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(), answer;
                try
                {
                    lock (Data)
                    {
                        answer = Answer(context.Request.Url.Segments.Last(), body);
                        File.WriteAllText(dataFile, Data.ToString());
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    answer = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public string Answer(string endpoint, string body)
        {
            JObject q = body.StartsWith("{") ? Decode(JObject.Parse(body)) : null;
            JObject user = endpoint != "getUserId" && (q?["userId"] != null || q?["UserId"] != null) ? User((string)(q["userId"] ?? q["UserId"])) : current;
            switch (endpoint)
            {
                case "getUserId":
                    var found = Users().FirstOrDefault(u => Same(u, q, "SiteCode") && (string)u["SiteKey"] == (string)q["SiteKey"] && Same(u, q, "FolderName") && (string)u["LoginId"] == (string)q["UserId"]);
                    current = found ?? current;
                    return found == null ? "0" : (string)found["UserId"];
                case "emptyDb":
                    return Lists.Values.Select(l => l[0]).Distinct().All(l => Table(User(body), l).All(r => string.IsNullOrEmpty((string)r["QBListID"]))) ? "1" : "0";
                case "getHomeInfo":
                    return User(body)["Home"].ToString(Formatting.None);
                case "saveQbFilePath":
                    user["Home"]["QuickBooksFilePath"] = q["qbFilePath"];
                    return "1";
                case "updateLastSyncDate":
                    string[] parts = body.Split('*');
                    User(parts[1])["Home"][SyncDates[parts[0]]] = DateTime.ParseExact(parts[2] + " " + parts[3], "yyyy-M-d H/m", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                    return "1";
                case "updateSyncStatus":
                    Obj(user, "SyncStatus")[(string)q["entity"]] = q["count"];
                    return "1";
                case "logError":
                    Table(user, "Errors").Add(q);
                    return "1";
                case "logErrorFile":
                    Table(Data, "Log").Add(body);
                    return "1";
                case "GetVendorDetails":
                    var vendor = Table(user, "Vendors").FirstOrDefault(v => (string)v["QBListID"] == (string)q["VendorID"]);
                    return "\"" + (vendor == null ? "NotFound" : vendor["VendorID"] + "^" + vendor["FullName"]) + "\"";
                case "GetMemorizePreferenceStatus":
                    return (string)user["MemorizePreference"] ?? "0";
                case "getExpense":
                    return Pending(user, "Expenses", q).ToString(Formatting.None);
                case "updateQBListIdExpense":
                case "updateExpense":
                    foreach (JObject line in ExpenseLines(user, q))
                    {
                        line["ChequeNumber"] = q["ChequeNumber"];
                        if (endpoint == "updateExpense")
                        {
                            line["QBTxnID"] = q["ChequeNumber"];
                            line["QBTxnNumber"] = q["ChequeAccountID"];
                            line["QBTxnDate"] = q["ChequeDate"];
                        }
                    }
                    return "1";
                case "getTime":
                    return Pending(user, "TimeSheets", q).ToString(Formatting.None);
                case "updateTime":
                    Table(user, "TimeSheets").Cast<JObject>().First(t => (string)t["TimeSheetID"] == (string)q["TimeSheetID"]).Merge(Fields(q, "TimeSheetID"));
                    return "1";
                case "getInvoice":
                    return new JArray(Table(user, "Invoices").Where(i => q["DownloadAll"].ToString() == "1" || i["header"]["QBInvoiceNumber"]?.Type is null or JTokenType.Null)).ToString(Formatting.None);
                case "UpdateStatusByQbuser":
                    var numbering = Obj(user, "InvoiceNumbering");
                    bool byService = (bool?)numbering["ByService"] ?? false;
                    int number = byService ? (int)numbering["Next"] : 0;
                    numbering["Next"] = number + 1;
                    Document(user, q)["InvoiceNumber"] = number;
                    return "\"" + q["DocumentID"] + "#" + (byService ? 1 : 0) + "#" + number + "\"";
                case "UpdateInvoice":
                    var header = Document(user, q);
                    header["QBInvoiceNumber"] = (int)q["QBInvoiceNumber"];
                    header["QBTxnID"] = q["QBEditSequence"];
                    header["QBTxnDate"] = q["QBModifiedDate"];
                    header["RefNumber"] = q["ExtDocumentID"];
                    header.Remove("Failed");
                    return "1";
                case "UpdateInvoiceStatus":
                    Document(user, q)["Failed"] = true;
                    return "1";
            }
            string[] list = Lists[endpoint.Substring(endpoint.StartsWith("update") ? 6 : 3).Replace("QbListId", "").Replace("QBListID", "")];
            var table = Table(user, list[0]);
            if (endpoint.StartsWith("get"))
            {
                var ids = JArray.Parse(body).Select(i => (string)i).ToList();
                return new JArray(table.Where(r => string.IsNullOrEmpty((string)r["QBListID"]) && !ids.Contains((string)r[list[1]]))).ToString(Formatting.None);
            }
            if (endpoint.StartsWith("update"))
            {
                table.Cast<JObject>().First(r => (string)r[list[1]] == (string)q[list[1]]).Merge(Fields(q, list[1]));
                return "1";
            }
            q.Remove("userId");
            string parent = (string)q["ParentRefId"];
            if (parent != null && !table.Any(r => (string)r["QBListID"] == parent))
                return "-2";
            var record = table.Cast<JObject>().FirstOrDefault(r => r["QBListID"] != null && (string)r["QBListID"] == (string)q["QBListID"]);
            if (record == null)
            {
                q[list[1]] = table.Select(r => (int)r[list[1]]).DefaultIfEmpty(0).Max() + 1;
                table.Add(q);
                return (string)q[list[1]];
            }
            record.Merge(q);
            return (string)record[list[1]];
        }

        IEnumerable<JObject> Users() => Table(Data, "Users").Cast<JObject>();

        JObject User(string id) => current = Users().First(u => (string)u["UserId"] == id);

        static bool Same(JObject a, JObject b, string field) => string.Equals((string)a[field], (string)b[field], StringComparison.OrdinalIgnoreCase);

        static JArray Pending(JObject user, string list, JObject q) =>
            new JArray(Table(user, list).Where(r => (string)q["DownloadAll"] == "1" || string.IsNullOrEmpty((string)r["QBTxnID"])));

        static IEnumerable<JToken> ExpenseLines(JObject user, JObject q)
        {
            var ids = q["EmployeeExpenseItemID"] != null ? new[] { (string)q["EmployeeExpenseItemID"] } : ((string)q["Description"]).Split(',');
            return Table(user, "Expenses").Where(e => ids.Contains((string)e["EmployeeExpenseItemID"])).ToList();
        }

        static JObject Document(JObject user, JObject q) =>
            (JObject)Table(user, "Invoices").First(i => (string)i["header"]["DocumentID"] == (string)q["DocumentID"])["header"];

        static JArray Table(JObject owner, string name) => owner[name] as JArray ?? (JArray)(owner[name] = new JArray());

        static JObject Obj(JObject owner, string name) => owner[name] as JObject ?? (JObject)(owner[name] = new JObject());

        static JObject Fields(JObject q, string id)
        {
            q.Remove(id);
            q.Remove("userId");
            return q;
        }

        static JObject Decode(JObject q)
        {
            foreach (var p in q.Properties().Where(p => p.Value.Type == JTokenType.String))
                p.Value = WebUtility.HtmlDecode((string)p.Value);
            return q;
        }
    }
}

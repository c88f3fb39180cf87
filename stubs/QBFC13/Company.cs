// Stand-in for QuickBooks Desktop: answers the requests of a message set against the company file
// (a JSON file of lists and transactions) and writes back what they add or change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Interop.QBFC13
{
    class Company
    {
        static readonly string[] Transactions = { "Invoice", "CreditMemo", "Bill", "Check", "CreditCardCharge", "TimeTracking" };
        static readonly string[] Entities = { "Vendor", "Employee", "OtherName", "Customer" };
        static readonly Dictionary<string, string[]> RefLists = new Dictionary<string, string[]>
        {
            ["AccountRef"] = new[] { "Account" }, ["IncomeAccountRef"] = new[] { "Account" }, ["ExpenseAccountRef"] = new[] { "Account" },
            ["CustomerRef"] = new[] { "Customer" }, ["VendorRef"] = new[] { "Vendor" }, ["PayeeEntityRef"] = Entities, ["EntityRef"] = Entities,
            ["ItemRef"] = new[] { "ItemService", "ItemNonInventory", "ItemOtherCharge", "ItemSalesTax" }, ["ItemServiceRef"] = new[] { "ItemService" },
            ["ClassRef"] = new[] { "Class" }, ["TermsRef"] = new[] { "StandardTerms", "DateDrivenTerms" }, ["SalesRepRef"] = new[] { "SalesRep" },
            ["ItemSalesTaxRef"] = new[] { "ItemSalesTax" }, ["SalesTaxCodeRef"] = new[] { "SalesTaxCode" },
            ["CustomerSalesTaxCodeRef"] = new[] { "SalesTaxCode" }, ["PayrollItemWageRef"] = new[] { "PayrollItemWage" },
        };
        static readonly Dictionary<string, string> Required = new Dictionary<string, string>
        {
            ["Invoice"] = "CustomerRef", ["CreditMemo"] = "CustomerRef", ["Bill"] = "VendorRef", ["Check"] = "AccountRef",
            ["CreditCardCharge"] = "AccountRef", ["TimeTracking"] = "EntityRef",
        };

        readonly string path;
        readonly JObject db;
        bool changed;

        internal Company(string path)
        {
            this.path = path;
            db = JObject.Parse(File.ReadAllText(path));
        }

        internal IMsgSetResponse Answer(QBNode set)
        {
            var list = QBNode.Make(typeof(IResponseList));
            list.Items = set.Items.Cast<QBNode>().Select(rq => (object)Answer(rq.Rq, (JObject)rq.ToJson())).ToList();
            if (changed)
                File.WriteAllText(path, db.ToString());
            var response = QBNode.Make(typeof(IMsgSetResponse));
            response.Props["ResponseList"] = list;
            return (IMsgSetResponse)(object)response;
        }

        QBNode Answer(string rq, JObject req)
        {
            if (rq == "HostQuery")
                return Response(rq, 0, Ret("IHostRet", new JObject { ["Country"] = db["Country"],
                    ["SupportedQBXMLVersionList"] = new JArray(Enumerable.Range(1, 13).Select(v => v + ".0")) }));
            string kind = rq.Substring(0, rq.Length - (rq.EndsWith("Query") ? 5 : 3));
            if (rq.EndsWith("Query"))
                return kind == "Check" || kind == "Bill" || kind == "CreditCardCharge" ? TxnQuery(rq, kind, req) : Query(rq, kind, req);
            if (Transactions.Contains(kind))
                return TxnAdd(rq, kind, req);
            return rq.EndsWith("Add") ? Add(rq, kind, req) : Mod(rq, kind, req);
        }

        QBNode Query(string rq, string list, JObject req)
        {
            // Only the first child object whose property name ends in Filter is read, so a list
            // query naming entries through FullNameList or ListIDList returns all entries here,
            // unlike QuickBooks, which returns only the named ones.
            JObject filter = req.Properties().Select(p => p.Value).OfType<JObject>()
                .SelectMany(o => o.Properties()).Where(p => p.Name.EndsWith("Filter")).Select(p => p.Value).OfType<JObject>().FirstOrDefault() ?? new JObject();
            string status = (string)filter["ActiveStatus"] ?? "asActiveOnly";
            DateTime from = (DateTime?)filter["FromModifiedDate"] ?? DateTime.MinValue, to = (DateTime?)filter["ToModifiedDate"] ?? DateTime.MaxValue;
            var found = (list == "Terms" ? Rows("StandardTerms").Concat(Rows("DateDrivenTerms")) : Rows(list))
                .Where(r => status == "asAll" || ((bool?)r["IsActive"] ?? true) == (status == "asActiveOnly"))
                .Where(r => (DateTime)r["TimeModified"] >= from && (DateTime)r["TimeModified"] <= to);
            var byName = filter.SelectToken("ORNameFilter.NameFilter");
            var range = filter.SelectToken("ORNameFilter.NameRangeFilter");
            if (byName?["Name"] != null)
            {
                string name = ((string)byName["Name"]).ToUpperInvariant(), match = (string)byName["MatchCriterion"];
                found = found.Where(r => match == "mcStartsWith" ? Key(r).ToUpperInvariant().StartsWith(name)
                    : match == "mcEndsWith" ? Key(r).ToUpperInvariant().EndsWith(name) : Key(r).ToUpperInvariant().Contains(name));
            }
            else if (range != null)
                found = found.Where(r => Compare(Key(r), (string)range["FromName"]) >= 0 && (range["ToName"] == null || Compare(Key(r), (string)range["ToName"]) <= 0));
            found = found.OrderBy(Key, StringComparer.OrdinalIgnoreCase);
            if (filter["MaxReturned"] != null)
                found = found.Take((int)filter["MaxReturned"]);
            var rets = found.Select(r => list != "Terms" ? r : new JObject { [Rows("StandardTerms").Contains(r) ? "StandardTermsRet" : "DateDrivenTermsRet"] = r });
            return Found(rq, list == "Terms" ? "IORTermsRetList" : "I" + list + "RetList", "ot" + list + "RetList", rets);
        }

        QBNode TxnQuery(string rq, string kind, JObject req)
        {
            JToken filter = req.SelectToken("$..TxnFilter") ?? req.SelectToken("$..BillFilter") ?? new JObject();
            DateTime from = (DateTime?)filter.SelectToken("$..FromTxnDate") ?? DateTime.MinValue, to = (DateTime?)filter.SelectToken("$..ToTxnDate") ?? DateTime.MaxValue;
            var entities = (filter.SelectToken("EntityFilter.OREntityFilter.FullNameList") ?? new JArray()).Select(n => (string)n).ToList();
            var accounts = (filter.SelectToken("AccountFilter.ORAccountFilter.FullNameList") ?? new JArray()).Select(n => (string)n).ToList();
            var found = Rows(kind).Where(t => (DateTime)t["TxnDate"] >= from.Date && (DateTime)t["TxnDate"] <= to.Date
                && (entities.Count == 0 || entities.Contains((string)(t.SelectToken("VendorRef.FullName") ?? t.SelectToken("PayeeEntityRef.FullName")), StringComparer.OrdinalIgnoreCase))
                && (accounts.Count == 0 || t.SelectTokens("$..AccountRef.FullName").Any(a => accounts.Contains((string)a, StringComparer.OrdinalIgnoreCase))));
            return Found(rq, "I" + kind + "RetList", "ot" + kind + "RetList", found);
        }

        QBNode Found(string rq, string listType, string objectType, IEnumerable<JObject> rets)
        {
            var array = new JArray(rets);
            if (array.Count == 0)
                return Response(rq, 1, null, "A query request did not find a matching object in QuickBooks");
            var detail = Ret(listType, array);
            if (Enum.TryParse(objectType, out ENObjectType type))
                detail.Props["Type"] = QBNode.Fixed(typeof(IObjectType), type);
            return Response(rq, 0, detail);
        }

        QBNode Add(string rq, string list, JObject req)
        {
            var rec = (JObject)req.DeepClone();
            if (list == "Employee")
                rec["Name"] = string.Join(" ", new[] { "FirstName", "MiddleName", "LastName" }.Select(f => (string)rec[f]).Where(s => !string.IsNullOrEmpty(s)));
            // Names are checked only for references and duplicates here; QuickBooks also rejects
            // values longer than the list's field limits.
            string error = Resolve(rec, list) ?? Name(rec, list);
            if (error != null)
                return Response(rq, error.StartsWith("The name") ? 3100 : 3140, null, error);
            rec["ListID"] = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper() + "-" + DateTimeOffset.Now.ToUnixTimeSeconds();
            rec["IsActive"] = rec["IsActive"] ?? true;
            rec["TimeCreated"] = DateTime.Now;
            Stamp(rec);
            Table(list).Add(rec);
            return Response(rq, 0, Ret("I" + list + "Ret", rec));
        }

        QBNode Mod(string rq, string list, JObject req)
        {
            var rec = Rows(list).FirstOrDefault(r => (string)r["ListID"] == (string)req["ListID"]);
            if (rec == null)
                return Response(rq, 3120, null, "Object \"" + req["ListID"] + "\" specified in the request cannot be found.");
            if ((string)req["EditSequence"] != (string)rec["EditSequence"])
                return Response(rq, 3200, null, "The provided edit sequence \"" + req["EditSequence"] + "\" is out-of-date.");
            var changes = Unmod((JObject)req.DeepClone());
            changes.Remove("ListID");
            changes.Remove("EditSequence");
            var updated = (JObject)rec.DeepClone();
            updated.Merge(changes);
            string error = Resolve(updated, list) ?? Name(updated, list);
            if (error != null)
                return Response(rq, error.StartsWith("The name") ? 3100 : 3140, null, error);
            Stamp(updated);
            rec.Replace(updated);
            return Response(rq, 0, Ret("I" + list + "Ret", updated));
        }

        QBNode TxnAdd(string rq, string kind, JObject req)
        {
            var rec = (JObject)req.DeepClone();
            // Only the single reference listed in Required is checked for presence, whereas
            // QuickBooks also rejects a transaction add that lacks its other required fields.
            string error = rec[Required[kind]] == null ? "There was an error when saving a " + kind + ". QuickBooks error message: " + Required[kind] + " is required." : Resolve(rec, kind);
            if (error != null)
                return Response(rq, error.StartsWith("There was") ? 3180 : 3140, null, error);
            var all = Transactions.SelectMany(Rows).ToList();
            rec["TxnID"] = (all.Count + 1) + "-" + DateTimeOffset.Now.ToUnixTimeSeconds();
            rec["TxnNumber"] = all.Select(t => (int)t["TxnNumber"]).DefaultIfEmpty(0).Max() + 1;
            rec["TxnDate"] = rec["TxnDate"] ?? DateTime.Today;
            if (kind != "TimeTracking")
                rec["RefNumber"] = rec["RefNumber"] ?? (Rows(kind).Select(t => int.TryParse((string)t["RefNumber"], out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
            Stamp(rec);
            Table(kind).Add(rec);
            return Response(rq, 0, Ret("I" + kind + "Ret", rec));
        }

        string Resolve(JObject rec, string list)
        {
            foreach (var p in rec.Properties().ToList())
            {
                if (!(p.Value is JObject obj))
                    continue;
                if (!p.Name.EndsWith("Ref") || (obj["FullName"] == null && obj["ListID"] == null))
                {
                    string inner = Resolve(obj, list);
                    if (inner != null)
                        return inner;
                    continue;
                }
                string name = (string)obj["FullName"], id = (string)obj["ListID"];
                var target = (p.Name == "ParentRef" ? new[] { list } : RefLists[p.Name]).SelectMany(Rows)
                    .FirstOrDefault(r => id != null ? (string)r["ListID"] == id : string.Equals(Key(r), name, StringComparison.OrdinalIgnoreCase));
                if (target == null)
                    return "There is an invalid reference to QuickBooks " + p.Name.Substring(0, p.Name.Length - 3) + " \"" + (name ?? id) + "\" in the " + list
                        + ". QuickBooks error message: Invalid argument. The specified record does not exist in the list.";
                p.Value = new JObject { ["ListID"] = target["ListID"], ["FullName"] = Key(target) };
            }
            return null;
        }

        string Name(JObject rec, string list)
        {
            var parent = rec["ParentRef"] as JObject;
            rec["FullName"] = parent == null ? (string)rec["Name"] : parent["FullName"] + ":" + rec["Name"];
            rec["Sublevel"] = parent == null ? 0 : (int)(Rows(list).First(r => (string)r["ListID"] == (string)parent["ListID"])["Sublevel"] ?? 0) + 1;
            bool used = Rows(list).Any(r => (string)r["ListID"] != (string)rec["ListID"] && string.Equals(Key(r), Key(rec), StringComparison.OrdinalIgnoreCase));
            return used ? "The name \"" + Key(rec) + "\" of the list element is already in use." : null;
        }

        static JObject Unmod(JObject obj)
        {
            foreach (var p in obj.Properties().ToList())
            {
                if (p.Value is JObject inner)
                    Unmod(inner);
                if (p.Name.EndsWith("Mod"))
                    p.Replace(new JProperty(p.Name.Substring(0, p.Name.Length - 3), p.Value));
            }
            return obj;
        }

        void Stamp(JObject rec)
        {
            rec["EditSequence"] = (DateTime.Now.Ticks / 10000).ToString();
            rec["TimeModified"] = DateTime.Now;
            changed = true;
        }

        JArray Table(string name)
        {
            if (!(db[name] is JArray table))
                db[name] = table = new JArray();
            return table;
        }

        IEnumerable<JObject> Rows(string name) => Table(name).Cast<JObject>();

        static string Key(JObject r) => (string)(r["FullName"] ?? r["Name"] ?? r["Initial"]) ?? "";

        static int Compare(string a, string b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase);

        static QBNode Ret(string type, JToken data) => QBNode.Make(Type.GetType("Interop.QBFC13." + type) ?? typeof(IQBBase), data);

        static QBNode Response(string rq, int code, QBNode detail, string message = "Status OK")
        {
            var response = QBNode.Make(typeof(IResponse));
            response.Props["StatusCode"] = code;
            response.Props["StatusSeverity"] = code == 0 || code == 1 ? "Info" : "Error";
            response.Props["StatusMessage"] = message;
            response.Props["Detail"] = code == 0 ? detail : null;
            response.Props["Type"] = Enum.TryParse("rt" + rq + "Rs", out ENResponseType type) ? QBNode.Fixed(typeof(IResponseType), type) : null;
            return response;
        }
    }
}

// Stand-in for the QuickBooks SDK (QBFC13): one proxy serves every interop interface. On a request a
// property is a field there to be set; on a Ret it reads the company file's record, null where the
// record lacks the field; a response carries its fixed values in Props.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Interop.QBFC13
{
    public class QBNode : DispatchProxy
    {
        internal JToken Data;
        internal object Value;
        internal bool HasValue;
        internal string Rq;
        internal List<object> Items;
        internal readonly Dictionary<string, object> Props = new Dictionary<string, object>();

        static readonly MethodInfo create = typeof(DispatchProxy).GetMethod("Create");

        internal static QBNode Make(Type kind, JToken data = null)
        {
            var node = (QBNode)create.MakeGenericMethod(kind, typeof(QBNode)).Invoke(null, null);
            node.Data = data;
            return node;
        }

        internal static QBNode Fixed(Type kind, object value)
        {
            var node = Make(kind);
            node.Value = value;
            node.HasValue = true;
            return node;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            string name = method.Name;
            if (name.StartsWith("get_"))
                return Get(name.Substring(4), method.ReturnType);
            if (name.StartsWith("set_"))
            {
                Props[name.Substring(4)] = args[0];
                return null;
            }
            switch (name)
            {
                case "SetValue":
                    // The four-argument call is the time-interval overload (hour, minute, second,
                    // negative flag); for example, 1, 30, 0 gives "PT1H30M0S". This stub ignores
                    // the fourth argument, so a negative interval is stored as positive, unlike
                    // QBFC, which keeps the sign.
                    Value = args.Length == 4 ? "PT" + args[0] + "H" + args[1] + "M" + args[2] + "S" : args[0];
                    HasValue = true;
                    return null;
                case "GetValue":
                    return Convert(HasValue ? Value : Data, method.ReturnType);
                case "GetAsString":
                    return Regex.Replace(Convert(Data, typeof(string)).ToString(), "^[a-z]+", "");
                case "GetAt":
                    return Items != null ? Items[(int)args[0]] : Wrap(Data[(int)args[0]], method.ReturnType);
                case "Add":
                    List().Add(args[0]);
                    return null;
                case "ClearRequests":
                    List().Clear();
                    return null;
            }
            if (!name.StartsWith("Append"))
                throw new NotSupportedException(name);
            var appended = Make(method.ReturnType);
            if (name.EndsWith("Rq"))
                appended.Rq = name.Substring(6, name.Length - 8);
            List().Add(appended);
            return appended;
        }

        List<object> List() => Items ?? (Items = new List<object>());

        object Get(string prop, Type type)
        {
            if (prop == "Count")
                return Items?.Count ?? (Data as JArray)?.Count ?? 0;
            if (Props.TryGetValue(prop, out object known))
                return known;
            if (Data != null)
                return Wrap(Data[prop] ?? (prop.StartsWith("OR") ? new JObject() : null), type);
            var child = Make(type);
            Props[prop] = child;
            return child;
        }

        static object Wrap(JToken token, Type type)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            return type.IsInterface ? Make(type, token) : Convert(token, type);
        }

        static object Convert(object value, Type type)
        {
            if (value is JToken token)
                value = token.Type == JTokenType.Date ? (object)token.ToObject<DateTime>() : token.ToObject<object>();
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            return type == typeof(object) ? value : System.Convert.ChangeType(value, type);
        }

        internal JToken ToJson()
        {
            if (HasValue)
                return Value == null ? null : Value is Enum ? new JValue(Value.ToString()) : JToken.FromObject(Value);
            if (Items != null)
            {
                var array = new JArray();
                foreach (object item in Items)
                {
                    JToken t = item is QBNode n ? n.ToJson() : item == null ? null : new JValue(item);
                    if (t != null)
                        array.Add(t);
                }
                return array;
            }
            var obj = new JObject();
            foreach (var p in Props)
            {
                JToken t = p.Value is QBNode n ? n.ToJson() : null;
                if (t != null && !(t is JObject o && o.Count == 0))
                    obj[p.Key] = t;
            }
            return obj;
        }
    }
}

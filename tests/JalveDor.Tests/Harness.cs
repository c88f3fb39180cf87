/*
 * Gives each test an isolated run. The constructor copies the two sample JSON files found under
 * the repository root into a new temp folder, applies the test's edits, points the user's
 * QuickBooksFilePath and QB_COMPANY_FILE at the copied company file, and starts the Server on that
 * data. Run and Show block until Form1's thread ends; after that, User reads the service's live
 * data and QB re-reads the file. Parallel tests are turned off because Global's static fields and
 * the environment variable are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EZServer;
using JalveDor.Data;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalveDor.Tests
{
    /// The web service stand-in in this process on a copy of its sample data, a company file made from
    /// QuickBooks' sample, and Form1 run as the program runs it, with its message boxes answered.
    sealed class Harness : IDisposable
    {
        /// <summary>
        /// The repository root, found by walking up from the test binaries until a folder holds
        /// stubs.
        /// </summary>
        static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// A new folder for each Harness, so runs never share data files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "jalvedor-" + Guid.NewGuid().ToString("N"));
        readonly Server service;
        public readonly List<string> Messages = new List<string>();
        /// Each text the form's lblSyncing, lblSyncNumber and lblSuccess show, in order.
        public readonly List<string> Labels = new List<string>();

        public Harness(Action<JObject> company = null, Action<JObject> user = null)
        {
            Directory.CreateDirectory(dir);
            var qb = JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs/QBFC13/sample-company.json")));
            company?.Invoke(qb);
            File.WriteAllText(CompanyFile, qb.ToString());
            var data = JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs/EZServer/sample-data.json")));
            // Set before the user callback runs, so a test can still change it.
            data["Users"][0]["Home"]["QuickBooksFilePath"] = CompanyFile;
            user?.Invoke((JObject)data["Users"][0]);
            File.WriteAllText(Path.Combine(dir, "data.json"), data.ToString());
            service = new Server(ConfigurationManager.AppSettings["apiUrl"], Path.Combine(dir, "data.json"));
            service.Start();
            // Read by the session manager at BeginSession; like Global's fields, it is
            // process-wide.
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", CompanyFile);
        }

        public string CompanyFile => Path.Combine(dir, "company.json");

        /// The user's records on the web service.
        public JObject User => (JObject)service.Data["Users"][0];

        /// The company file as QuickBooks left it.
        public JObject QB => JObject.Parse(File.ReadAllText(CompanyFile));

        /// <summary>
        /// Compares values as text; gives null when nothing matches and throws when two records do.
        /// </summary>
        public JObject Record(string list, string field, string value) =>
            User[list].Cast<JObject>().SingleOrDefault(r => (string)r[field] == value);

        /// Runs an entity code as another program does (Global.fromApplication): Form1 closes at the end.
        public void Run(string entity, bool invoiceUser = false)
        {
            Global.fromApplication = true;
            Global.toolId = "1";
            Global.toolEntity = entity;
            Global.InvoiceUser = invoiceUser;
            Show(form => Application.Run(form));
        }

        /// Makes a Form1 on a UI thread and hands it to the action, answering every message box it opens.
        public void Show(Action<Form1> action)
        {
            // An exception on the UI thread is kept here and rethrown on the test thread after
            // Join, so it fails the test instead of going unhandled on the other thread.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var form = new Form1();
                    // The handlers go on before the action runs, so every label change made during
                    // the run is recorded.
                    foreach (var label in new[] { "lblSyncing", "lblSyncNumber", "lblSuccess" })
                        ((Label)Field(form, label)).TextChanged += (s, e) => Labels.Add(((Label)s).Text);
                    // A Windows Forms timer ticks on this thread's message loop, so it acts only
                    // while the form or a modal box pumps messages; every 100 ms it closes each
                    // open form other than Form1.
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        // Copied with ToList because closing a form changes OpenForms while it is
                        // being enumerated.
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                        {
                            var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            // A box type with a non-public msgbox_text field gives that text; any
                            // other form gives its caption.
                            Messages.Add((string)text?.GetValue(box) ?? box.Text);
                            box.Close();
                        }
                    };
                    timer.Start();
                    action(form);
                    timer.Dispose();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // After two minutes the assertion fails and the thread is left running.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "Form1 did not finish");
            if (failure != null)
                throw failure;
        }

        /// <summary>
        /// Finds the method by name among public and non-public instance members and invokes it; an
        /// overloaded name throws AmbiguousMatchException.
        /// </summary>
        public static object Call(Form1 form, string method, params object[] args) =>
            typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, args);

        public static object Field(Form1 form, string field) =>
            typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// The server stops before its data folder is deleted; QB_COMPANY_FILE keeps naming the
        /// deleted file until the next Harness sets it.
        /// </summary>
        public void Dispose()
        {
            service.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A trailing separator is trimmed first, because otherwise GetDirectoryName would only
        /// strip it and return the same folder. If no ancestor holds stubs, the walk reaches a null
        /// path and Path.Combine throws.
        /// </summary>
        static string FindRoot(string from) => Directory.Exists(Path.Combine(from, "stubs")) ? from : FindRoot(Path.GetDirectoryName(from.TrimEnd('/', '\\')));
    }
}

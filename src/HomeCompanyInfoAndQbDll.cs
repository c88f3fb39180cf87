/*
 * Two helpers for the main form: one fetches home settings once from the web API, caches the
 * parsed JSON dictionary in objHome and copies label and path values into form fields. The other
 * checks that an interop DLL is installed, and if it is missing it opens the installer download,
 * ends the session and exits the process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using System.Collections.Generic;


namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region Get data from Lexicon

        private void getHomeCompanyInfo()
        {
            pbSyncProgressBar.Visible = true;
            lblSyncing.Text = strSyncDownload + ": ";
            lblSyncing.Update();
            // Later calls reuse the cached settings and skip the request.
            if (objHome == null)
            {
                string data = updateData(Data.APIUrl.getHomeInfo, userId);
                var jss = new JavaScriptSerializer();
                // Direct indexing throws if a key is missing from the response, so every key read
                // below must be present.
                objHome = jss.Deserialize<Dictionary<string, object>>(data);
                if (objHome["CustomerLexiconP"] != null && objHome["ProjectLexiconP"] != null)
                {
                    // For example, "Client" and "Job" give "Client:Job".
                    strCust = objHome["CustomerLexiconP"] + ":" + objHome["ProjectLexiconP"];
                }
                if (objHome["EmployeeLexiconP"] != null)
                {
                    strEmp = objHome["EmployeeLexiconP"];
                }
                if (objHome["ClassLexiconP"] != null)
                {
                    strClasses = objHome["ClassLexiconP"];
                }
                if (objHome["TaskLexiconP"] != null)
                {
                    strServiceItems = objHome["TaskLexiconP"];
                }
                qbFilePath = objHome["QuickBooksFilePath"];
                try
                {
                    // A missing key or a failed conversion falls back to false.
                    log = objHome["Switch6"];
                }
                catch (Exception)
                {
                    log = false;
                }
            }
        }

        #endregion Get Data 

        #region Download QB dll

        private void checkQbDll()
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"Intuit\QuickBooks\InterOp.QBFC13.dll");
            if (!System.IO.File.Exists(path))
            {
                System.Diagnostics.Process.Start("https://downloads.example/QuickBooksSyncTool_ServerSetup/Install/QBFC13_0Installer.exe");
                // The session is ended before the process exits with code 0.
                endSession();
                System.Environment.Exit(0);
            }
        }

        #endregion check dll
    }
}

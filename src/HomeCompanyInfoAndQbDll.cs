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
            if (objHome == null)
            {
                string data = updateData(Data.APIUrl.getHomeInfo, userId);
                var jss = new JavaScriptSerializer();
                objHome = jss.Deserialize<Dictionary<string, object>>(data);
                if (((dynamic)(objHome["CustomerLexiconP"]) != null) && ((dynamic)(objHome["ProjectLexiconP"]) != null))
                {
                    strCust = (dynamic)(objHome["CustomerLexiconP"]) + ":" + (dynamic)(objHome["ProjectLexiconP"]);
                }
                if (((dynamic)(objHome["EmployeeLexiconP"]) != null))
                {
                    strEmp = (dynamic)(objHome["EmployeeLexiconP"]);
                }
                if (((dynamic)(objHome["ClassLexiconP"]) != null))
                {
                    strClasses = (dynamic)(objHome["ClassLexiconP"]);
                }
                if (((dynamic)(objHome["TaskLexiconP"]) != null))
                {
                    strServiceItems = (dynamic)(objHome["TaskLexiconP"]);
                }
                qbFilePath = (dynamic)(objHome["QuickBooksFilePath"]);
                try
                {
                    log = (dynamic)(objHome["Switch6"]);
                }
                catch (Exception ex)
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
                endSession();
                System.Environment.Exit(0);
            }
        }

        #endregion check dll
    }
}

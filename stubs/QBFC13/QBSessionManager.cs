// Stand-in for QuickBooks Desktop's session manager (QBFC13). "QuickBooks running with the company
// file open" is the JSON file that the environment variable QB_COMPANY_FILE names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Interop.QBFC13
{
    public class QBSessionManager
    {
        const int NotRunning = -2147220472;
        string appName, companyFile;

        public void OpenConnection(string appID, string appName)
        {
            this.appName = appName;
        }

        /// <summary>
        /// Ignores qbFile and openMode and uses the file QB_COMPANY_FILE names, unlike QuickBooks,
        /// which opens the company file passed, or the open one when qbFile is empty.
        /// </summary>
        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            string path = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
            if (appName == null || string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new COMException("Could not start QuickBooks.", NotRunning);
            companyFile = path;
        }

        public string GetCurrentCompanyFileName()
        {
            return companyFile;
        }

        public IMsgSetRequest CreateMsgSetRequest(string country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            var set = QBNode.Make(typeof(IMsgSetRequest));
            set.Items = new List<object>();
            return (IMsgSetRequest)(object)set;
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (companyFile == null)
                throw new COMException("A QuickBooks session has not begun.", NotRunning);
            return new Company(companyFile).Answer((QBNode)(object)request);
        }

        public void EndSession()
        {
            if (companyFile == null)
                throw new COMException("A QuickBooks session has not begun.", NotRunning);
            companyFile = null;
        }

        public void CloseConnection()
        {
            appName = null;
        }
    }
}

/*
 * Pushes selected projects, employees and vendors from the EZC web API into QuickBooks through a
 * QBFC session, then reports the resulting QuickBooks IDs back to the API. The three sync methods
 * follow the same path: post the selected ID list to the API, deserialize the returned records,
 * open one session, send one add request per record, and on success post the new ListID and
 * EditSequence back with updateData. When an add returns status 3100, the code treats the record
 * as already present in QuickBooks, and appPriority decides the direction. With "0", a mod request
 * overwrites the QuickBooks record; with "1", the QuickBooks record is read and handed to the
 * matching SendXToEZ method. The lookup helpers find an existing record by exact full name and
 * return its ListID and EditSequence. All methods share sessionManager, booSessionBegun and the
 * form's progress controls, and each closes its own session in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Deployment;
using System.Web;
using Interop.QBFC13;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using JalveDor.Data;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region for syncing (from EZC to QB)
        // --------------------------------------- SYNCING EZC PROJECT DETAILS TO QUICKBOOKS CUSTOMERS ------------------------------------------------
        /// <summary>
        /// Adds the selected projects to QuickBooks as customers and jobs and reports the QuickBooks list IDs back
        /// </summary>
        private void ReverseSyncCustomer()
        {
            // Any exception ends the run and lands in the catch, which logs it under "projects"
            // and skips the remaining rows. This covers a failed API call, a failed session start
            // and an error inside the row loop. The finally block still runs.
            try
            {
                pbSyncProgressBar.Visible = true;
                pbSyncProgressBar.Minimum = 1;
                pbSyncProgressBar.Value = 1;
                pbSyncProgressBar.Step = 1;
                JavaScriptSerializer JSS = new JavaScriptSerializer();
                // projId is serialized as the request body for getCust, and the reply is
                // deserialized as a list of project records.
                var postData = JSS.Serialize(projId);

                String data = updateData(APIUrl.getCust, postData);
                List<project> objproject = JSS.Deserialize<List<project>>(data);
                // An empty result skips the whole block, so no QuickBooks session is opened and
                // nothing is sent.
                if (objproject.Count > 0)
                {
                    int listcount = objproject.Count;
                    int count = 1;
                    lblSyncing.Text = "Syncing " + this.strCust + ": ";
                    lblSyncing.Update();
                    // The bar runs from 1 to the row count with step 1, and PerformStep runs after
                    // each row. With 3 rows it goes 1, 2, 3, and the last step stays clamped at
                    // Maximum.
                    pbSyncProgressBar.Maximum = listcount;
                    // Clearing the flag before beginSession means the finally block only closes a
                    // session if the flag is set again after this point.
                    booSessionBegun = false;
                    beginSession();
                    validateQBPath(sessionManager);
                    IMsgSetRequest manCust = getLatestMsgSetRequest(sessionManager);
                    // roeContinue tells QuickBooks to keep processing after a failing request.
                    // Each set here holds a single request, so the result is always read from
                    // response index 0.
                    manCust.Attributes.OnError = ENRqOnError.roeContinue;
                    ICustomerAdd customerAddRq = null;

                    foreach (project row in objproject)
                    {
                        // ClearRequests empties the reused set before each row, so only this row's
                        // add request is sent.
                        manCust.ClearRequests();
                        customerAddRq = manCust.AppendCustomerAddRq();
                        lblSyncNumber.Text = count + " of " + listcount;
                        lblSyncNumber.Update();

                        customerAddRq.IsActive.SetValue(row.Status);
                        customerAddRq.Salutation.SetValue(row.Salutation);
                        customerAddRq.FirstName.SetValue(row.FirstName);
                        customerAddRq.MiddleName.SetValue(row.MI);
                        customerAddRq.LastName.SetValue(row.LastName);
                        customerAddRq.CompanyName.SetValue(row.CompanyName);
                        customerAddRq.Phone.SetValue(row.Phone);
                        customerAddRq.AccountNumber.SetValue(row.AccountNumber);
                        // Name gets only ProjectName. For jobs, the place in the hierarchy comes
                        // from ParentRef below.
                        customerAddRq.Name.SetValue(row.ProjectName);
                        // A SubLevel above 0 marks a job under another customer, so job fields and
                        // a parent reference are added.
                        if (row.SubLevel > 0)
                        {
                            if (row.BeginDate.HasValue) customerAddRq.JobStartDate.SetValue(row.BeginDate.Value);
                            customerAddRq.JobDesc.SetValue(row.Description);
                            // The parent full name is FullName with its last colon-separated
                            // segment dropped. Example: "Smith:Kitchen:Phase1" splits into three
                            // parts, the loop joins the first two as "Smith:Kitchen:", and
                            // Substring removes the trailing colon to give "Smith:Kitchen".
                            // FullName needs at least one colon here. With none, fullName stays
                            // empty, Substring gets length -1 and throws, and the outer catch ends
                            // the run.
                            List<string> parentRef = row.FullName.Split(':').ToList();
                            string fullName = "";
                            for(int i = 0; i < parentRef.Count - 1; i++)
                            {
                                fullName = fullName + parentRef[i] + ":";
                            }
                            fullName = fullName.Substring(0, fullName.Length - 1);
                            customerAddRq.ParentRef.FullName.SetValue(fullName);
                        }

                        // DoRequests sends the set and waits for the reply. The first response
                        // holds this row's result.
                        IMsgSetResponse cusRes = this.sessionManager.DoRequests(manCust);
                        IResponse res = cusRes.ResponseList.GetAt(0);
                        // The cast runs before the status check, and cusRet is read only when the
                        // status is 0.
                        ICustomerRet cusRet = (ICustomerRet)res.Detail;
                        if (res.StatusCode == 0)
                        {
                            // The JSON body is built by hand with the keys ProjectID, QBListID and
                            // QBEditSequence, taking the ID pair from the add reply.
                            var postDataStr = "{\"ProjectID\":\"" + row.ProjectID + "\"," +
                                                "\"QBListID\":\"" + cusRet.ListID.GetValue() + "\"," +
                                                "\"QBEditSequence\":\"" + cusRet.EditSequence.GetValue() + "\"}";
                            updateData(APIUrl.updateCustQbListId, postDataStr);
                            lblSuccess.Text = row.FullName + " synced successfully";
                        }
                        else if (res.StatusCode == 3100)
                        {
                            // Status 3100 is handled as a customer that already exists under this
                            // name. The label is set to success first, and the branches below
                            // overwrite it when they fail.
                            lblSuccess.Text = row.FullName + " synced successfully";
                            // appPriority picks which side wins. "0" pushes the EZC values into
                            // the existing QuickBooks customer, and "1" pulls the QuickBooks
                            // customer back to EZC. Any other value is reported as an error with
                            // the add's status message.
                            switch (this.appPriority)
                            {
                                case "0": //EZC
                                    // getProjListId returns ListID then EditSequence, or an empty
                                    // list. When the list is empty, the helper has already shown
                                    // and reported the error, so the row ends here.
                                    List<string> lstRes = getProjListId(row);
                                    if (lstRes.Count == 0) break;
                                    // A separate message set holds the mod request, leaving
                                    // manCust and its add request untouched.
                                    IMsgSetRequest manCust2 = getLatestMsgSetRequest(this.sessionManager);
                                    ICustomerMod customerModRq = manCust2.AppendCustomerModRq();
                                    customerModRq.IsActive.SetValue(row.Status);
                                    customerModRq.Salutation.SetValue(row.Salutation);
                                    customerModRq.FirstName.SetValue(row.FirstName);
                                    customerModRq.MiddleName.SetValue(row.MI);
                                    customerModRq.LastName.SetValue(row.LastName);
                                    customerModRq.CompanyName.SetValue(row.CompanyName);
                                    customerModRq.Phone.SetValue(row.Phone);
                                    customerModRq.AccountNumber.SetValue(row.AccountNumber);
                                    customerModRq.Name.SetValue(row.ProjectName);
                                    // ListID and EditSequence name the record and the version
                                    // being changed. QuickBooks rejects the mod if EditSequence no
                                    // longer matches its stored value.
                                    customerModRq.ListID.SetValue(lstRes[0]);
                                    customerModRq.EditSequence.SetValue(lstRes[1]);
                                    if (row.SubLevel > 0)
                                    {
                                        if (row.BeginDate.HasValue) customerModRq.JobStartDate.SetValue(row.BeginDate.Value);
                                        customerModRq.JobDesc.SetValue(row.Description);
                                        // Same parent name computation as in the add branch, with
                                        // the same need for a colon in FullName.
                                        List<string> parentRef = row.FullName.Split(':').ToList();
                                        string fullName = "";
                                        for (int i = 0; i < parentRef.Count - 1; i++)
                                        {
                                            fullName = fullName + parentRef[i] + ":";
                                        }
                                        fullName = fullName.Substring(0, fullName.Length - 1);
                                        customerModRq.ParentRef.FullName.SetValue(fullName);
                                    }

                                    cusRes = this.sessionManager.DoRequests(manCust2);
                                    res = cusRes.ResponseList.GetAt(0);

                                    // A failed mod shows the error label and passes the QuickBooks
                                    // status message to SendErrorToEZ under "projects".
                                    if (res.StatusCode != 0)
                                    {
                                        lblSuccess.Text = "Error in syncing " + row.FullName;
                                        this.SendErrorToEZ("projects", res.StatusMessage);
                                    }
                                    else
                                    {
                                        // The ListID stays the same, but a successful mod returns
                                        // a new EditSequence. That sequence is posted so the
                                        // stored pair matches QuickBooks again.
                                        var postDataStr = "{\"ProjectID\":\"" + row.ProjectID + "\"," +
                                                            "\"QBListID\":\"" + lstRes[0] + "\"," +
                                                            "\"QBEditSequence\":\"" + ((ICustomerRet)res.Detail).EditSequence.GetValue() + "\"}";
                                        updateData(APIUrl.updateCustQbListId, postDataStr);
                                    }

                                    break;
                                case "1": //QB
                                    // Looks up the existing customer with a name range whose start
                                    // and end are both row.FullName, so only that exact name
                                    // matches. The first returned record goes to SendCustomerToEZ.
                                    IMsgSetRequest manCust3 = getLatestMsgSetRequest(this.sessionManager);
                                    ICustomerQuery customerQueryRq = manCust3.AppendCustomerQueryRq();
                                    customerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(row.FullName);
                                    customerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(row.FullName);
                                    IMsgSetResponse cusSetRes = this.sessionManager.DoRequests(manCust3);
                                    IResponse cusQueryRes = cusSetRes.ResponseList.GetAt(0);
                                    if (cusQueryRes.StatusCode == 0)
                                    {
                                        ICustomerRetList cusRetList = (ICustomerRetList)cusQueryRes.Detail;
                                        ICustomerRet cusRet2 = cusRetList.GetAt(0);
                                        SendCustomerToEZ(cusRet2);
                                    }
                                    else
                                    {
                                        lblSuccess.Text = "Error in syncing " + row.FullName;
                                        this.SendErrorToEZ("projects", cusQueryRes.StatusMessage);
                                    }
                                    break;
                                default:
                                    lblSuccess.Text = "Error in syncing " + row.FullName;
                                    SendErrorToEZ("projects", res.StatusMessage);
                                    break;
                            }
                        }
                        else
                        {
                            // Any other status counts as a failure, and the add's status message
                            // is reported under "projects".
                            lblSuccess.Text = "Error in syncing " + row.FullName;
                            this.SendErrorToEZ("projects", res.StatusMessage);
                        }
                        // Update forces an immediate repaint, so each row's result shows while the
                        // loop keeps running.
                        lblSuccess.Update();
                        pbSyncProgressBar.PerformStep();
                        count += 1;
                    }

                    // After the last row, the bar is hidden and the labels are cleared. An
                    // exception jumps past this reset to the catch.
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    lblSyncing.Update();

                }
            }
            catch (Exception ex)
            {
                logExceptions(ex, "projects");
            }
            finally
            {
                // The session is ended and the connection closed only when booSessionBegun is set.
                // The flag is then cleared so a later run starts from a closed state.
                if (booSessionBegun)
                {
                    sessionManager.EndSession();
                    sessionManager.CloseConnection();
                    booSessionBegun = false;
                }
            }
        }

        /// <summary>
        /// Finds the customer whose full name equals item.FullName and returns a two-item list,
        /// ListID then EditSequence, for use in a mod request. When the query status is not 0, it
        /// shows the error, reports it under "projects" and returns an empty list, which callers
        /// check before indexing. Unlike getEmpListId, it makes no second query for inactive
        /// records.
        /// </summary>
        private List<string> getProjListId(project item)
        {
            List<string> lstRes = new List<string>();
            IMsgSetRequest manCust3 = getLatestMsgSetRequest(this.sessionManager);
            ICustomerQuery customerQueryRq = manCust3.AppendCustomerQueryRq();
            // Setting FromName and ToName to the same value makes the range cover that one name.
            customerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
            customerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);

            IMsgSetResponse cusSetRes = this.sessionManager.DoRequests(manCust3);
            IResponse cusQueryRes = cusSetRes.ResponseList.GetAt(0);
            if (cusQueryRes.StatusCode == 0)
            {
                ICustomerRetList cusRetList = (ICustomerRetList)cusQueryRes.Detail;
                // Only the first returned record is used.
                ICustomerRet cusRet2 = cusRetList.GetAt(0);
                lstRes.Add(cusRet2.ListID.GetValue());
                lstRes.Add(cusRet2.EditSequence.GetValue());
            }
            else
            {
                lblSuccess.Text = "Error in syncing " + item.FullName;
                this.SendErrorToEZ("projects", cusQueryRes.StatusMessage);
            }
            return lstRes;
        }

        // --------------------------------------- SYNCING EZC EMPLOYEE DETAILS TO QUICKBOOKS ------------------------------------------------
        /// <summary>
        /// Adds the selected employees to QuickBooks and reports the QuickBooks list IDs back
        /// </summary>
        private void ReverseSyncEmployees()
        {
            // Any exception is logged under "employees" and skips the remaining rows, and the
            // finally block closes the session.
            try
            {
                // Company info is loaded before the progress bar is set up and before the employee
                // list is fetched.
                this.getHomeCompanyInfo();
                pbSyncProgressBar.Visible = true;
                pbSyncProgressBar.Minimum = 1;
                pbSyncProgressBar.Value = 1;
                pbSyncProgressBar.Step = 1;
                JavaScriptSerializer JSS = new JavaScriptSerializer();
                // empId is serialized as the body for getEmp, and the reply is deserialized into
                // employee records.
                var postData = JSS.Serialize(empId);

                String data = updateData(APIUrl.getEmp, postData);
                List<employee> objEmp = JSS.Deserialize<List<employee>>(data);
                // An empty reply skips the session and all QuickBooks requests. Otherwise the flow
                // matches ReverseSyncCustomer: one session, one reused message set, one add per
                // row.
                if (objEmp.Count > 0)
                {
                    int listcount = objEmp.Count;
                    int count = 1;
                    lblSyncing.Text = "Syncing " + this.strEmp + ": ";
                    lblSyncing.Update();
                    pbSyncProgressBar.Maximum = listcount;
                    booSessionBegun = false;
                    beginSession();
                    validateQBPath(sessionManager);
                    IMsgSetRequest manEmp = getLatestMsgSetRequest(sessionManager);
                    manEmp.Attributes.OnError = ENRqOnError.roeContinue;
                    IEmployeeAdd employeeAddRq = null;
                    foreach (employee row in objEmp)
                    {
                        // The set is cleared per row so each DoRequests call carries only this
                        // employee's add request.
                        manEmp.ClearRequests();
                        employeeAddRq = manEmp.AppendEmployeeAddRq();
                        lblSyncNumber.Text = count + " of " + listcount;
                        lblSyncNumber.Update();

                        employeeAddRq.IsActive.SetValue(row.Status);
                        employeeAddRq.Salutation.SetValue(row.Salutation);
                        employeeAddRq.FirstName.SetValue(row.FirstName);
                        employeeAddRq.MiddleName.SetValue(row.MI);
                        employeeAddRq.LastName.SetValue(row.LastName);
                        // Type is compared lower-cased, so "Regular" and "REGULAR" both map to
                        // etRegular. A null or empty Type skips the checks, and any other value
                        // leaves EmployeeType unset.
                        if (!string.IsNullOrEmpty(row.Type))
                        {
                            if (row.Type.ToLower() == "regular") employeeAddRq.EmployeeType.SetValue(ENEmployeeType.etRegular);
                            if (row.Type.ToLower() == "owner") employeeAddRq.EmployeeType.SetValue(ENEmployeeType.etOwner);
                            if (row.Type.ToLower() == "officer") employeeAddRq.EmployeeType.SetValue(ENEmployeeType.etOfficer);
                            if (row.Type.ToLower() == "statutory") employeeAddRq.EmployeeType.SetValue(ENEmployeeType.etStatutory);
                        }
                        employeeAddRq.Email.SetValue(row.EmailAddress);
                        // Dates are sent only when present and later than 1900. Placeholder values
                        // such as DateTime.MinValue, which is year 1, or any year-1900 value leave
                        // the QuickBooks field unset.
                        if (row.TerminationDate.HasValue && row.TerminationDate.Value.Year > 1900) employeeAddRq.ReleasedDate.SetValue(row.TerminationDate.Value);
                        if (row.HireDate.HasValue && row.HireDate.Value.Year > 1900) employeeAddRq.HiredDate.SetValue(row.HireDate.Value);
                        employeeAddRq.PrintAs.SetValue(row.PrintAs);
                        employeeAddRq.AccountNumber.SetValue(row.AccountNumber);

                        IMsgSetResponse empSetRes = this.sessionManager.DoRequests(manEmp);
                        IResponse empQueryRes = empSetRes.ResponseList.GetAt(0);
                        // The cast happens before the status check, and empAddRet is read only on
                        // status 0.
                        IEmployeeRet empAddRet = (IEmployeeRet)empQueryRes.Detail;
                        if (empQueryRes.StatusCode == 0)
                        {
                            // The reply to the API pairs EmployeeID with the new ListID and
                            // EditSequence under the keys QBListID and QBEditSequence.
                            var postDataStr = "{\"EmployeeID\":\"" + row.EmployeeID + "\"," +
                                                "\"QBListID\":\"" + empAddRet.ListID.GetValue() + "\"," +
                                                "\"QBEditSequence\":\"" + empAddRet.EditSequence.GetValue() + "\"}";
                            updateData(APIUrl.updateEmpQBListID, postDataStr);
                            lblSuccess.Text = row.FullName + " synced successfully";
                        }
                        else if (empQueryRes.StatusCode == 3100)
                        {
                            // Status 3100 is handled as an employee already present in QuickBooks.
                            // The success text is overwritten by any later error in the branch.
                            lblSuccess.Text = row.FullName + " synced successfully";
                            switch (this.appPriority)
                            {
                                case "0": //EZC
                                    List<string> lstRes = new List<string>();
                                    // A stored QBListID is reused together with the stored
                                    // QBEditSequence. getEmpListId queries QuickBooks by name only
                                    // when QBListID is null or empty. If the stored EditSequence
                                    // is out of date, QuickBooks rejects the mod and the error
                                    // path below runs.
                                    if (string.IsNullOrEmpty(row.QBListID))
                                    { lstRes = getEmpListId(row); }
                                    else
                                    {
                                        lstRes.Add(row.QBListID);
                                        lstRes.Add(row.QBEditSequence);
                                    }
                                    // An empty list means the lookup failed and was already
                                    // reported, so no mod is sent.
                                    if (lstRes.Count > 0)
                                    {
                                        IMsgSetRequest manEmp2 = getLatestMsgSetRequest(this.sessionManager);
                                        IEmployeeMod employeeModRq = manEmp2.AppendEmployeeModRq();
                                        employeeModRq.IsActive.SetValue(row.Status);
                                        employeeModRq.Salutation.SetValue(row.Salutation);
                                        employeeModRq.FirstName.SetValue(row.FirstName);
                                        employeeModRq.MiddleName.SetValue(row.MI);
                                        employeeModRq.LastName.SetValue(row.LastName);
                                        // Same case-insensitive type mapping as in the add
                                        // request.
                                        if (!string.IsNullOrEmpty(row.Type))
                                        {
                                            if (row.Type.ToLower() == "regular") employeeModRq.EmployeeType.SetValue(ENEmployeeType.etRegular);
                                            if (row.Type.ToLower() == "owner") employeeModRq.EmployeeType.SetValue(ENEmployeeType.etOwner);
                                            if (row.Type.ToLower() == "officer") employeeModRq.EmployeeType.SetValue(ENEmployeeType.etOfficer);
                                            if (row.Type.ToLower() == "statutory") employeeModRq.EmployeeType.SetValue(ENEmployeeType.etStatutory);
                                        }
                                        employeeModRq.Email.SetValue(row.EmailAddress);
                                        // Same year-1900 cutoff as in the add request.
                                        if (row.TerminationDate.HasValue && row.TerminationDate.Value.Year > 1900) employeeModRq.ReleasedDate.SetValue(row.TerminationDate.Value);
                                        if (row.HireDate.HasValue && row.HireDate.Value.Year > 1900) employeeModRq.HiredDate.SetValue(row.HireDate.Value);
                                        employeeModRq.PrintAs.SetValue(row.PrintAs);
                                        employeeModRq.AccountNumber.SetValue(row.AccountNumber);
                                        // ListID and EditSequence identify which employee record
                                        // and which version the mod replaces.
                                        employeeModRq.ListID.SetValue(lstRes[0]);
                                        employeeModRq.EditSequence.SetValue(lstRes[1]);

                                        empSetRes = this.sessionManager.DoRequests(manEmp2);
                                        empQueryRes = empSetRes.ResponseList.GetAt(0);

                                        if (empQueryRes.StatusCode != 0)
                                        {
                                            lblSuccess.Text = "Error in syncing " + row.FullName;
                                            this.SendErrorToEZ("employees", empQueryRes.StatusMessage);
                                        }
                                        else
                                        {
                                            // The ListID is unchanged, and the EditSequence posted
                                            // back is the new one from the mod reply.
                                            var postDataStr = "{\"EmployeeID\":\"" + row.EmployeeID + "\"," +
                                                                "\"QBListID\":\"" + lstRes[0] + "\",\"QBEditSequence\":\"" + ((IEmployeeRet)empQueryRes.Detail).EditSequence.GetValue() + "\"}";
                                            updateData(APIUrl.updateEmpQBListID, postDataStr);
                                        }
                                    }

                                    break;
                                // Priority "1" pulls the QuickBooks employee back to EZC through
                                // SendEmployeeToEZ instead of changing QuickBooks.
                                case "1": 
                                    IMsgSetRequest manEmp3 = getLatestMsgSetRequest(this.sessionManager);
                                    IEmployeeQuery empQuery = manEmp3.AppendEmployeeQueryRq();
                                    empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(row.FullName);
                                    empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(row.FullName);
                                    IMsgSetResponse empSetRes2 = this.sessionManager.DoRequests(manEmp3);
                                    IResponse empQueryRes2 = empSetRes2.ResponseList.GetAt(0);
                                    // On a non-zero status, the same request object is changed in
                                    // place and sent again. It now has an inactive-only status
                                    // filter and the name range set again. This way an employee
                                    // marked inactive in QuickBooks can still be found, and the
                                    // second reply decides the outcome.
                                    if (empQueryRes2.StatusCode != 0)
                                    {
                                        empQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                        empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(row.FullName);
                                        empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(row.FullName);
                                        empSetRes2 = this.sessionManager.DoRequests(manEmp3);
                                        empQueryRes2 = empSetRes2.ResponseList.GetAt(0);
                                    }
                                    if (empQueryRes2.StatusCode == 0)
                                    {
                                        IEmployeeRetList empList = (IEmployeeRetList)empQueryRes2.Detail;
                                        // Only the first matching employee is sent on.
                                        IEmployeeRet empRet2 = empList.GetAt(0);
                                        SendEmployeeToEZ(empRet2);
                                    }
                                    else
                                    {
                                        lblSuccess.Text = "Error in syncing " + row.FullName;
                                        this.SendErrorToEZ("employees", empQueryRes2.StatusMessage);
                                    }

                                    break;
                                default:
                                    // An unknown priority is reported with the status message from
                                    // the failed add.
                                    lblSuccess.Text = "Error in syncing " + row.FullName;
                                    this.SendErrorToEZ("employees", empQueryRes.StatusMessage);
                                    break;
                            }
                        }
                        else
                        {
                            // Any status other than 0 or 3100 is reported under "employees" with
                            // QuickBooks' message.
                            lblSuccess.Text = "Error in syncing " + row.FullName;
                            this.SendErrorToEZ("employees", empQueryRes.StatusMessage);
                        }
                        lblSuccess.Update();
                        pbSyncProgressBar.PerformStep();
                        count += 1;
                    }

                    // Reset runs only when the loop completes. An exception skips it.
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    lblSyncing.Update();
                }


            }
            catch (Exception ex)
            {
                // The exception is logged under "employees". The finally block below still closes
                // the session.
                this.logExceptions(ex, "employees");
            }
            finally
            {
                // Ends the session only if it was started during this run, then clears the flag.
                if (booSessionBegun)
                {
                    sessionManager.EndSession();
                    sessionManager.CloseConnection();
                    booSessionBegun = false;
                }
            }
        }

        /// <summary>
        /// Returns ListID then EditSequence for the employee named item.FullName, or an empty list
        /// after showing and reporting the error under "employees". The first query runs as built,
        /// and on a non-zero status it is resent restricted to inactive employees. The status of
        /// whichever query ran last decides the result.
        /// </summary>
        private List<string> getEmpListId(employee item)
        {
            List<string> lstRes = new List<string>();
            IMsgSetRequest manEmp3 = getLatestMsgSetRequest(this.sessionManager);
            IEmployeeQuery empQuery = manEmp3.AppendEmployeeQueryRq();
            empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
            empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
            IMsgSetResponse empSetRes = this.sessionManager.DoRequests(manEmp3);
            IResponse empQueryRes = empSetRes.ResponseList.GetAt(0);
            if (empQueryRes.StatusCode != 0)
            {
                // The inactive filter and the name range are set on the same request that was
                // already sent, and DoRequests resends it.
                empQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(item.FullName);
                empQuery.ORListQuery.ListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(item.FullName);
                empSetRes = this.sessionManager.DoRequests(manEmp3);
                empQueryRes = empSetRes.ResponseList.GetAt(0);
            }
            if (empQueryRes.StatusCode == 0)
            {

                IEmployeeRetList empRetList = (IEmployeeRetList)empQueryRes.Detail;
                IEmployeeRet empRet2 = empRetList.GetAt(0);
                // The two values are added in this fixed order because callers read index 0 as
                // ListID and index 1 as EditSequence.
                lstRes.Add(empRet2.ListID.GetValue());
                lstRes.Add(empRet2.EditSequence.GetValue());
            }
            else
            {
                lblSuccess.Text = "Error in syncing " + item.FullName;
                this.SendErrorToEZ("employees", empQueryRes.StatusMessage);
            }

            return lstRes;
        }

        // --------------------------------------- SYNCING EZC VENDOR DETAILS TO QUICKBOOKS ------------------------------------------------
        /// <summary>
        /// Adds the selected vendors to QuickBooks and reports the QuickBooks list IDs back
        /// </summary>
        private void ReverseSyncVendors()
        {
            // Any exception is logged under "vendors" and skips the remaining rows, and the
            // finally block closes the session.
            try
            {
                this.getHomeCompanyInfo();
                pbSyncProgressBar.Visible = true;
                pbSyncProgressBar.Minimum = 1;
                pbSyncProgressBar.Value = 1;
                pbSyncProgressBar.Step = 1;
                JavaScriptSerializer JSS = new JavaScriptSerializer();
                // vendIds is serialized as the body for getVen, and the reply is deserialized into
                // vendor records.
                var postData = JSS.Serialize(vendIds);

                String data = updateData(APIUrl.getVen, postData);
                List<vendor> objVen = JSS.Deserialize<List<vendor>>(data);
                // With no vendors returned, no session is opened.
                if (objVen.Count > 0)
                {
                    int listcount = objVen.Count;
                    int count = 1;
                    lblSyncing.Text = "Syncing " + this.strVen + ": ";
                    lblSyncing.Update();
                    pbSyncProgressBar.Maximum = listcount;
                    // The flag is cleared before beginSession so the finally block acts only on a
                    // session begun in this run.
                    booSessionBegun = false;
                    beginSession();
                    validateQBPath(sessionManager);
                    IMsgSetRequest manVendor = getLatestMsgSetRequest(sessionManager);
                    manVendor.Attributes.OnError = ENRqOnError.roeContinue;
                    // One add request is appended before the loop and reused. Each row overwrites
                    // the same fields, and DoRequests resends the same message set.
                    IVendorAdd vendorAddRq = manVendor.AppendVendorAddRq();
                    foreach (vendor row in objVen)
                    {
                        lblSyncNumber.Text = count + " of " + listcount;
                        lblSyncNumber.Update();

                        vendorAddRq.IsActive.SetValue(row.Status);
                        vendorAddRq.Salutation.SetValue(row.Salutation);
                        vendorAddRq.FirstName.SetValue(row.FirstName);
                        vendorAddRq.MiddleName.SetValue(row.MI);
                        vendorAddRq.LastName.SetValue(row.LastName);
                        // Name takes the vendor's FullName, which is also the name searched in
                        // QuickBooks on status 3100.
                        vendorAddRq.Name.SetValue(row.FullName);
                        vendorAddRq.Contact.SetValue(row.ContactName);
                        vendorAddRq.AccountNumber.SetValue(row.AccountNumber);
                        vendorAddRq.AltPhone.SetValue(row.AltPhoneNo);
                        vendorAddRq.NameOnCheck.SetValue(row.NameOnCheck);
                        vendorAddRq.CompanyName.SetValue(row.VendorCompanyName);

                        IMsgSetResponse venSetRes = this.sessionManager.DoRequests(manVendor);
                        IResponse venQueryRes = venSetRes.ResponseList.GetAt(0);
                        // The cast happens before the status check, and venAddRet is read only on
                        // status 0.
                        IVendorRet venAddRet = (IVendorRet)venQueryRes.Detail;
                        if (venQueryRes.StatusCode == 0)
                        {
                            // Vendor bodies use the key EditSequence, not QBEditSequence as in the
                            // customer and employee bodies.
                            var postDataStr = "{\"VendorID\":\"" + row.VendorID + "\"," +
                                                "\"QBListID\":\"" + venAddRet.ListID.GetValue() + "\"," +
                                                "\"EditSequence\":\"" + venAddRet.EditSequence.GetValue() + "\"}";
                            updateData(APIUrl.updateVenQBListID, postDataStr);
                            lblSuccess.Text = row.FullName + " synced successfully";
                        }
                        else if (venQueryRes.StatusCode == 3100)
                        {
                            // Status 3100 is handled as a vendor already present under this name.
                            // Later errors in the branch overwrite the success text.
                            lblSuccess.Text = row.FullName + " synced successfully";
                            switch (this.appPriority)
                            {
                                case "0": //EZC
                                    List<string> lstRes = new List<string>();
                                    // A stored QBListID is reused with the vendor's stored
                                    // EditSequence. Otherwise getVenListId looks the vendor up by
                                    // name.
                                    if (string.IsNullOrEmpty(row.QBListID))
                                    { lstRes = getVenListId(row); }
                                    else
                                    {
                                        lstRes.Add(row.QBListID);
                                        lstRes.Add(row.EditSequence);
                                    }
                                    // An empty list means no ID pair was found, so no mod is sent
                                    // for this row.
                                    if (lstRes.Count > 0)
                                    {
                                        IMsgSetRequest manVendor2 = getLatestMsgSetRequest(this.sessionManager);
                                        IVendorMod vendorModRq = manVendor2.AppendVendorModRq();
                                        vendorModRq.IsActive.SetValue(row.Status);
                                        vendorModRq.Salutation.SetValue(row.Salutation);
                                        vendorModRq.FirstName.SetValue(row.FirstName);
                                        vendorModRq.MiddleName.SetValue(row.MI);
                                        vendorModRq.LastName.SetValue(row.LastName);
                                        vendorModRq.Contact.SetValue(row.ContactName);
                                        vendorModRq.AccountNumber.SetValue(row.AccountNumber);
                                        vendorModRq.AltPhone.SetValue(row.AltPhoneNo);
                                        vendorModRq.NameOnCheck.SetValue(row.NameOnCheck);
                                        vendorModRq.CompanyName.SetValue(row.VendorCompanyName);
                                        // The ListID and EditSequence pair picks the vendor record
                                        // and the version the mod replaces. QuickBooks rejects the
                                        // mod if the EditSequence no longer matches.
                                        vendorModRq.ListID.SetValue(lstRes[0]);
                                        vendorModRq.EditSequence.SetValue(lstRes[1]);

                                        venSetRes = this.sessionManager.DoRequests(manVendor2);
                                        venQueryRes = venSetRes.ResponseList.GetAt(0);

                                        // A failed mod is reported under "vendors" with
                                        // QuickBooks' status message.
                                        if (venQueryRes.StatusCode != 0)
                                        {
                                            lblSuccess.Text = "Error in syncing " + row.FullName;
                                            this.SendErrorToEZ("vendors", venQueryRes.StatusMessage);
                                        }
                                        else
                                        {
                                            // The posted EditSequence comes from the mod reply, so
                                            // it replaces the one used in the request.
                                            var postDataStr = "{\"VendorID\":\"" + row.VendorID + "\"," +
                                                                "\"QBListID\":\"" + lstRes[0] + "\"," +
                                                                "\"EditSequence\":\"" + ((IVendorRet)venQueryRes.Detail).EditSequence.GetValue() + "\"}";
                                            updateData(APIUrl.updateVenQBListID, postDataStr);
                                        }
                                    }

                                    break;
                                case "1": //QB
                                    // Priority "1" reads the vendor from QuickBooks by exact full
                                    // name and sends the first match to SendVendorToEZ.
                                    IMsgSetRequest manVendor3 = getLatestMsgSetRequest(this.sessionManager);
                                    IVendorQuery venQuery = manVendor3.AppendVendorQueryRq();
                                    venQuery.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(row.FullName);
                                    venQuery.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(row.FullName);
                                    IMsgSetResponse venSetRes2 = this.sessionManager.DoRequests(manVendor3);
                                    IResponse venQueryRes2 = venSetRes2.ResponseList.GetAt(0);
                                    // On a non-zero status, the same query is switched to inactive
                                    // vendors only and sent again. The second reply then decides
                                    // success or error.
                                    if (venQueryRes2.StatusCode != 0)
                                    {
                                        venQuery.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                                        venQuery.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(row.FullName);
                                        venQuery.ORVendorListQuery.VendorListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(row.FullName);
                                        venSetRes2 = this.sessionManager.DoRequests(manVendor3);
                                        venQueryRes2 = venSetRes2.ResponseList.GetAt(0);
                                    }
                                    if (venQueryRes2.StatusCode == 0)
                                    {
                                        IVendorRetList venList = (IVendorRetList)venQueryRes2.Detail;
                                        IVendorRet venRet2 = venList.GetAt(0);
                                        SendVendorToEZ(venRet2);
                                    }
                                    else
                                    {
                                        lblSuccess.Text = "Error in syncing " + row.FullName;
                                        this.SendErrorToEZ("vendors", venQueryRes2.StatusMessage);
                                    }

                                    break;
                                default:
                                    // An unknown priority is reported with the status message from
                                    // the failed add.
                                    lblSuccess.Text = "Error in syncing " + row.FullName;
                                    this.SendErrorToEZ("vendors", venQueryRes.StatusMessage);
                                    break;
                            }
                        }
                        else
                        {
                            // Any status other than 0 or 3100 is an error for this row. The loop
                            // then moves on to the next vendor.
                            lblSuccess.Text = "Error in syncing " + row.FullName;
                            this.SendErrorToEZ("vendors", venQueryRes.StatusMessage);
                        }
                        lblSuccess.Update();
                        pbSyncProgressBar.PerformStep();
                        count += 1;
                    }

                    // Hides the bar and clears the labels once every vendor row has been
                    // processed.
                    pbSyncProgressBar.Visible = false;
                    lblSuccess.Text = "";
                    lblSyncNumber.Text = "";
                    lblSyncing.Text = "";
                    lblSyncing.Update();
                }

            }
            catch (Exception ex)
            {
                // The exception is logged under "vendors". Rows after the failing one are not
                // processed.
                this.logExceptions(ex, "vendors");
            }
            finally
            {
                // Ends the session and closes the connection only if this run began one, then
                // clears the flag.
                if (booSessionBegun)
                {
                    sessionManager.EndSession();
                    sessionManager.CloseConnection();
                    booSessionBegun = false;
                }
            }
        }
        #endregion
    }
}

/*
 * Defines property bags for the list records the program handles: projects, employees, vendors,
 * classes, accounts and tasks. Each has an integer key, a Status flag and name fields, and all but
 * project also carry a QBListID and an edit-sequence string. None of them has behaviour or
 * validation.
 */
using System;

namespace JalveDor.Data
{
    public class project
    {
        public int ProjectID { get; set; }
        public bool Status { get; set; }
        public string ProjectName { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// SubLevel is a bare integer, and nothing here ties it to FullName.
        /// </summary>
        public int SubLevel { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string AccountNumber { get; set; }
        /// <summary>
        /// Nullable dates, here and in employee, let an unknown date stay null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? BeginDate { get; set; }
        public string Description { get; set; }
    }

    public class employee
    {
        public int EmployeeID { get; set; }
        public bool Status { get; set; }
        public string FullName { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
        public string Type { get; set; }
        public string EmailAddress { get; set; }
        public DateTime? HireDate { get; set; }
        public DateTime? TerminationDate { get; set; }
        public string PrintAs { get; set; }
        public string AccountNumber { get; set; }
        /// <summary>
        /// QBListID and QBEditSequence are plain strings, null until set, and no code here checks
        /// their format.
        /// </summary>
        public string QBListID { get; set; }
        public string QBEditSequence { get; set; }
    }

    public class vendor
    {
        public int VendorID { get; set; }
        public bool Status { get; set; }
        public string FullName { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
        public string ContactName { get; set; }
        public string AccountNumber { get; set; }
        public string AltPhoneNo { get; set; }
        public string NameOnCheck { get; set; }
        public string VendorCompanyName { get; set; }
        public string QBListID { get; set; }
        /// <summary>
        /// The edit sequence is named EditSequence here, whereas employee, classes, account and
        /// task use QBEditSequence, so code that copies or binds these fields by name must treat
        /// vendor separately.
        /// </summary>
        public string EditSequence { get; set; }
    }

    public class classes
    {
        public int ClassRowID { get; set; }
        public bool Status { get; set; }
        public string ClassName { get; set; }
        public string FullName { get; set; }
        public string QBListID { get; set; }
        public string QBEditSequence { get; set; }
    }

    public class account
    {
        public int AccountID { get; set; }
        public bool Status { get; set; }
        public string AccountName { get; set; }
        public string AccountFullName { get; set; }
        public string AssetType { get; set; }
        /// <summary>
        /// Nullable, so a missing balance is told apart from a zero balance.
        /// </summary>
        public decimal? AccountBalance { get; set; }
        public string Description { get; set; }
        public string AccountNumber { get; set; }
        public string QBListID { get; set; }
        public string QBEditSequence { get; set; }
    }

    public class task
    {
        public int TaskID { get; set; }
        /// <summary>
        /// TaskType is a bare int with no range enforced here.
        /// </summary>
        public int TaskType { get; set; }
        public bool Status { get; set; }
        public string TaskName { get; set; }
        public string FullName { get; set; }
        public int SubLevel { get; set; }
        public string AccountName { get; set; }
        public string QBListID { get; set; }
        public string QBEditSequence { get; set; }
    }
}

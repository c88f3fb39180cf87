/*
 * Defines plain property bags for the expense, timesheet and invoice records the program works
 * with; an invoice pairs one header with a list of lines. They carry no behaviour or validation,
 * so any rule on their values lives in the code that fills or reads them.
 */
using System;
using System.Collections.Generic;

namespace JalveDor.Data
{
    public class Expense
    {
        public int EmployeeExpenseID { get; set; }
        public int EmployeeExpenseItemID { get; set; }
        public string EmployeeFullName { get; set; }
        public int BillCheckCC { get; set; }
        /// <summary>
        /// Value-type dates such as this one default to DateTime.MinValue when never assigned, so
        /// an unset date is not null.
        /// </summary>
        public DateTime ExpenseDate { get; set; }
        public string VendorName { get; set; }
        public string CCAccountName { get; set; }
        public string AccountFullName { get; set; }
        public bool IsDefaultGLAnItem { get; set; }
        public string ProjectFullName { get; set; }
        public string ClassFullName { get; set; }
        public string Description { get; set; }
        public string Memo { get; set; }
        public decimal ExpenseAmount { get; set; }
        /// <summary>
        /// Quantity and price are nullable while ExpenseAmount is not, so a missing quantity or
        /// price stays distinct from zero. Nothing here checks that the amount equals quantity
        /// times price.
        /// </summary>
        public decimal? BillQuantity { get; set; }
        public decimal? BillPrice { get; set; }
        public bool Billable { get; set; }
        public string ChequeNumber { get; set; }
    }

    public class TimeSheet
    {
        public int TimeSheetID { get; set; }
        public DateTime ActivityDate { get; set; }
        public string EmployeeFullName { get; set; }
        public string ProjectFullName { get; set; }
        public string TaskName { get; set; }
        /// <summary>
        /// Hours and Minutes are separate integers; the class neither bounds Minutes to 0–59 nor
        /// folds it into Hours.
        /// </summary>
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public string ClassFullName { get; set; }
        public string PayrollItemName { get; set; }
        public string Notes { get; set; }
        public bool Billable { get; set; }
    }

    public class Invoice
    {
        public InvoiceHeader header { get; set; }
        /// <summary>
        /// No initializer, so the list is null until assigned and callers must check it before
        /// iterating.
        /// </summary>
        public List<InvoiceLine> invLines { get; set; }
    }

    public class InvoiceHeader
    {
        public int DocumentID { get; set; }
        public string DocumentType { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime DueDate { get; set; }
        public int? QBInvoiceNumber { get; set; }
        public string HeaderProject { get; set; }
        public string ClassName { get; set; }
        public string BillAddress1 { get; set; }
        public string BillAddress2 { get; set; }
        public string BillAddress3 { get; set; }
        public string BillAddress4 { get; set; }
        public string BillCity { get; set; }
        public string BillState { get; set; }
        public string BillCountry { get; set; }
        public string BillZipCode { get; set; }
        public string ShipAddress1 { get; set; }
        public string ShipAddress2 { get; set; }
        public string ShipAddress3 { get; set; }
        public string ShipAddress4 { get; set; }
        public string ShipCity { get; set; }
        public string ShipState { get; set; }
        public string ShipCountry { get; set; }
        public string ShipZipCode { get; set; }
        /// <summary>
        /// A nullable bool gives three states: true, false and unknown (null).
        /// </summary>
        public bool? ClearedYN { get; set; }
        public string PONumber { get; set; }
        public string PaymentTerms { get; set; }
        public string SalesRep { get; set; }
        public string TaxGroup { get; set; }
        public string InvoiceStatus { get; set; }
        public int? InvoiceTemplateID { get; set; }
    }

    public class InvoiceLine
    {
        public string ItemType { get; set; }
        public string TaskName { get; set; }
        public string AccountFullName { get; set; }
        public string InvoiceItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string EmployeeFullName { get; set; }
        public string ProjectFullName { get; set; }
        /// <summary>
        /// Kept as text and not parsed here, unlike TimeActivityDate and BiWeeklyDate, which are
        /// DateTime.
        /// </summary>
        public string LineDate { get; set; }
        /// <summary>
        /// Line amounts are double, not decimal as in Expense, so values like 0.1 are stored
        /// inexactly. LineTotal is not derived from Quantity and Rate here, and Rate may be null.
        /// </summary>
        public double Quantity { get; set; }
        public double? Rate { get; set; }
        public double LineTotal { get; set; }
        public string ClassName { get; set; }
        public bool TaxableYN { get; set; }
        public DateTime TimeActivityDate { get; set; }
        public int TimesheetFrequency { get; set; }
        public int LastDayOfWeek { get; set; }
        public DateTime BiWeeklyDate { get; set; }
    }
}

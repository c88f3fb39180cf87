// Stand-in for the QuickBooks SDK (QBFC13): the interop interfaces that the program names and the
// original interop files under src/Interop.QBFC13/ do not hold, with only the members it calls.
// QBNode serves every one of them; the company file behind them is Company.cs.
namespace Interop.QBFC13
{
    public interface IAttributes
    {
        ENRqOnError OnError { get; set; }
    }
    public interface IMsgSetRequest
    {
        IAttributes Attributes { get; }
        void ClearRequests();
        IHostQuery AppendHostQueryRq();
        IAccountAdd AppendAccountAddRq();
        IAccountMod AppendAccountModRq();
        IAccountQuery AppendAccountQueryRq();
        IBillAdd AppendBillAddRq();
        IBillQuery AppendBillQueryRq();
        ICreditCardChargeQuery AppendCreditCardChargeQueryRq();
        ICheckAdd AppendCheckAddRq();
        ICheckQuery AppendCheckQueryRq();
        IClassAdd AppendClassAddRq();
        IClassMod AppendClassModRq();
        IClassQuery AppendClassQueryRq();
        ICreditCardChargeAdd AppendCreditCardChargeAddRq();
        ICreditMemoAdd AppendCreditMemoAddRq();
        ICustomerAdd AppendCustomerAddRq();
        ICustomerMod AppendCustomerModRq();
        ICustomerQuery AppendCustomerQueryRq();
        IEmployeeAdd AppendEmployeeAddRq();
        IEmployeeMod AppendEmployeeModRq();
        IEmployeeQuery AppendEmployeeQueryRq();
        IInvoiceAdd AppendInvoiceAddRq();
        IItemNonInventoryAdd AppendItemNonInventoryAddRq();
        IItemNonInventoryMod AppendItemNonInventoryModRq();
        IItemNonInventoryQuery AppendItemNonInventoryQueryRq();
        IItemOtherChargeAdd AppendItemOtherChargeAddRq();
        IItemOtherChargeMod AppendItemOtherChargeModRq();
        IItemOtherChargeQuery AppendItemOtherChargeQueryRq();
        IItemSalesTaxQuery AppendItemSalesTaxQueryRq();
        IItemServiceAdd AppendItemServiceAddRq();
        IItemServiceMod AppendItemServiceModRq();
        IItemServiceQuery AppendItemServiceQueryRq();
        IOtherNameQuery AppendOtherNameQueryRq();
        IPayrollItemWageAdd AppendPayrollItemWageAddRq();
        IPayrollItemWageQuery AppendPayrollItemWageQueryRq();
        ISalesRepQuery AppendSalesRepQueryRq();
        ISalesTaxCodeQuery AppendSalesTaxCodeQueryRq();
        ITermsQuery AppendTermsQueryRq();
        ITimeTrackingAdd AppendTimeTrackingAddRq();
        IVendorAdd AppendVendorAddRq();
        IVendorMod AppendVendorModRq();
        IVendorQuery AppendVendorQueryRq();
    }
    public interface IMsgSetResponse
    {
        IResponseList ResponseList { get; }
    }
    public interface IResponseType
    {
        ENResponseType GetValue();
    }
    public interface IObjectType
    {
        ENObjectType GetValue();
    }
    public interface IBasicPropertyType
    {
    }
    public interface IBSTRList
    {
        int Count { get; }
        string GetAt(int index);
        void Add(string val);
    }
    public interface IAddress : IQBBase
    {
        IQBStringType Addr1 { get; }
        IQBStringType Addr2 { get; }
        IQBStringType Addr3 { get; }
        IQBStringType Addr4 { get; }
        IQBStringType City { get; }
        IQBStringType State { get; }
        IQBStringType PostalCode { get; }
        IQBStringType Country { get; }
    }
    public interface IHostQuery : IQBBase
    {
    }
    public interface IHostRet : IQBBase
    {
        IQBStringType Country { get; }
        IBSTRList SupportedQBXMLVersionList { get; }
    }
    public interface IListFilter : IQBBase
    {
        IQBENActiveStatusType ActiveStatus { get; }
        IQBDateTimeType FromModifiedDate { get; }
        IQBDateTimeType ToModifiedDate { get; }
        IORNameFilter ORNameFilter { get; }
        IQBIntType MaxReturned { get; }
    }
    public interface IORNameFilter : IQBBase
    {
        INameFilter NameFilter { get; }
        INameRangeFilter NameRangeFilter { get; }
    }
    public interface INameFilter : IQBBase
    {
        IQBENMatchCriterionType MatchCriterion { get; }
        IQBStringType Name { get; }
    }
    public interface INameRangeFilter : IQBBase
    {
        IQBStringType FromName { get; }
        IQBStringType ToName { get; }
    }
    public interface IORListQuery : IQBBase
    {
        IListFilter ListFilter { get; }
    }
    public interface IORAccountListQuery : IQBBase
    {
        IListFilter AccountListFilter { get; }
    }
    public interface IORCustomerListQuery : IQBBase
    {
        IListFilter CustomerListFilter { get; }
    }
    public interface IORVendorListQuery : IQBBase
    {
        IListFilter VendorListFilter { get; }
    }
    public interface IORListQueryWithOwnerIDAndClass : IQBBase
    {
        IListFilter ListWithClassFilter { get; }
    }
    public interface IAccountQuery : IQBBase
    {
        IORAccountListQuery ORAccountListQuery { get; }
    }
    public interface ICustomerQuery : IQBBase
    {
        IORCustomerListQuery ORCustomerListQuery { get; }
    }
    public interface IVendorQuery : IQBBase
    {
        IORVendorListQuery ORVendorListQuery { get; }
    }
    public interface IClassQuery : IQBBase
    {
        IORListQuery ORListQuery { get; }
    }
    public interface IEmployeeQuery : IQBBase
    {
        IORListQuery ORListQuery { get; }
    }
    public interface ISalesTaxCodeQuery : IQBBase
    {
    }
    public interface IItemServiceQuery : IQBBase
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }
    }
    public interface IItemNonInventoryQuery : IQBBase
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }
    }
    public interface IItemOtherChargeQuery : IQBBase
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }
    }
    public interface IItemSalesTaxQuery : IQBBase
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }
    }
    public interface ITxnFilter : IQBBase
    {
        IORDateRangeFilter ORDateRangeFilter { get; }
        IEntityFilter EntityFilter { get; }
        IAccountFilter AccountFilter { get; }
    }
    public interface IORDateRangeFilter : IQBBase
    {
        ITxnDateRangeFilter TxnDateRangeFilter { get; }
    }
    public interface ITxnDateRangeFilter : IQBBase
    {
        IORTxnDateRangeFilter ORTxnDateRangeFilter { get; }
    }
    public interface IORTxnDateRangeFilter : IQBBase
    {
        ITxnDateFilter TxnDateFilter { get; }
    }
    public interface ITxnDateFilter : IQBBase
    {
        IQBDateType FromTxnDate { get; }
        IQBDateType ToTxnDate { get; }
    }
    public interface IEntityFilter : IQBBase
    {
        IOREntityFilter OREntityFilter { get; }
    }
    public interface IOREntityFilter : IQBBase
    {
        IBSTRList FullNameList { get; }
    }
    public interface IAccountFilter : IQBBase
    {
        IORAccountFilter ORAccountFilter { get; }
    }
    public interface IORAccountFilter : IQBBase
    {
        IBSTRList FullNameList { get; }
    }
    public interface IORTxnQuery : IQBBase
    {
        ITxnFilter TxnFilter { get; }
    }
    public interface IORBillQuery : IQBBase
    {
        ITxnFilter BillFilter { get; }
    }
    public interface ICheckQuery : IQBBase
    {
        IQBENmetaDataType metaData { get; }
        IORTxnQuery ORTxnQuery { get; }
    }
    public interface IBillQuery : IQBBase
    {
        IQBENmetaDataType metaData { get; }
        IORBillQuery ORBillQuery { get; }
    }
    public interface ICreditCardChargeQuery : IQBBase
    {
        IQBENmetaDataType metaData { get; }
        IORTxnQuery ORTxnQuery { get; }
    }
    public interface IORTimeTrackingTxnQuery : IQBBase
    {
    }
    public interface IORTimeTrackingEntityFilter : IQBBase
    {
    }
    /// <summary>
    /// In this stub, check, bill, credit card charge, invoice and credit memo results all derive
    /// from this one shared interface, so code can read TxnID, TxnDate, Memo and the rest through a
    /// single type. In the QuickBooks SDK each of these result interfaces is declared on its own,
    /// with its own copies of these properties and no common transaction base.
    /// </summary>
    public interface ITxnRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBIntType TxnNumber { get; }
        IQBDateType TxnDate { get; }
        IQBStringType Memo { get; }
        IQBStringType RefNumber { get; }
    }
    public interface ICheckRet : ITxnRet
    {
    }
    public interface IBillRet : ITxnRet
    {
    }
    public interface ICreditCardChargeRet : ITxnRet
    {
    }
    public interface IInvoiceRet : ITxnRet
    {
    }
    public interface ICreditMemoRet : ITxnRet
    {
    }
    public interface ITimeTrackingRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface ICheckRetList : IQBBase
    {
        ICheckRet GetAt(int index);
        int Count { get; }
    }
    public interface IBillRetList : IQBBase
    {
        IBillRet GetAt(int index);
        int Count { get; }
    }
    public interface ICreditCardChargeRetList : IQBBase
    {
        ICreditCardChargeRet GetAt(int index);
        int Count { get; }
    }
    public interface IItemLineAdd : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IQBPriceType Cost { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef ClassRef { get; }
        IQBENBillableStatusType BillableStatus { get; }
    }
    public interface IORItemLineAdd : IQBBase
    {
        IItemLineAdd ItemLineAdd { get; }
    }
    public interface IORItemLineAddList : IQBBase
    {
        IORItemLineAdd Append();
    }
    public interface IExpenseLineAdd : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBAmountType Amount { get; }
        IQBStringType Memo { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef ClassRef { get; }
        IQBENBillableStatusType BillableStatus { get; }
    }
    public interface IExpenseLineAddList : IQBBase
    {
        IExpenseLineAdd Append();
    }
    public interface IBillAdd : IQBBase
    {
        IQBBaseRef VendorRef { get; }
        IQBDateType TxnDate { get; }
        IQBStringType Memo { get; }
        IExpenseLineAddList ExpenseLineAddList { get; }
        IORItemLineAddList ORItemLineAddList { get; }
    }
    public interface ICheckAdd : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBBaseRef PayeeEntityRef { get; }
        IQBDateType TxnDate { get; }
        IQBStringType Memo { get; }
        IExpenseLineAddList ExpenseLineAddList { get; }
        IORItemLineAddList ORItemLineAddList { get; }
    }
    /// <summary>
    /// Here a credit card charge request derives from the check request and so takes on all of its
    /// members. In the SDK the two are separate interfaces, so an ICreditCardChargeAdd cannot be
    /// passed where an ICheckAdd is expected.
    /// </summary>
    public interface ICreditCardChargeAdd : ICheckAdd
    {
    }
    public interface IORRatePriceLevel : IQBBase
    {
        IQBPriceType Rate { get; }
    }
    public interface IInvoiceLineAdd : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }
        IQBBaseRef ClassRef { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
    }
    public interface IORInvoiceLineAdd : IQBBase
    {
        IInvoiceLineAdd InvoiceLineAdd { get; }
    }
    public interface IORInvoiceLineAddList : IQBBase
    {
        IORInvoiceLineAdd Append();
    }
    public interface IInvoiceAdd : IQBBase
    {
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef ClassRef { get; }
        IQBDateType TxnDate { get; }
        IQBStringType RefNumber { get; }
        IAddress BillAddress { get; }
        IAddress ShipAddress { get; }
        IQBBoolType IsPending { get; }
        IQBStringType PONumber { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType DueDate { get; }
        IQBBaseRef SalesRepRef { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IORInvoiceLineAddList ORInvoiceLineAddList { get; }
    }
    public interface ICreditMemoLineAdd : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }
        IQBBaseRef ClassRef { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
    }
    public interface IORCreditMemoLineAdd : IQBBase
    {
        ICreditMemoLineAdd CreditMemoLineAdd { get; }
    }
    public interface IORCreditMemoLineAddList : IQBBase
    {
        IORCreditMemoLineAdd Append();
    }
    public interface ICreditMemoAdd : IQBBase
    {
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef ClassRef { get; }
        IQBDateType TxnDate { get; }
        IQBStringType RefNumber { get; }
        IAddress BillAddress { get; }
        IAddress ShipAddress { get; }
        IQBBoolType IsPending { get; }
        IQBStringType PONumber { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType DueDate { get; }
        IQBBaseRef SalesRepRef { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IORCreditMemoLineAddList ORCreditMemoLineAddList { get; }
    }
    public interface ICustomerRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IQBIntType Sublevel { get; }
        IQBStringType CompanyName { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IAddress BillAddress { get; }
        IAddress ShipAddress { get; }
        IQBStringType Phone { get; }
        IQBStringType AltPhone { get; }
        IQBStringType Fax { get; }
        IQBStringType Email { get; }
        IQBBaseRef TermsRef { get; }
        IQBStringType AccountNumber { get; }
        IQBDateType JobStartDate { get; }
        IQBStringType JobDesc { get; }
    }
    public interface ICustomerRetList : IQBBase
    {
        ICustomerRet GetAt(int index);
        int Count { get; }
    }
    public interface ICustomerAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IQBStringType CompanyName { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IQBStringType Phone { get; }
        IQBStringType AccountNumber { get; }
        IQBDateType JobStartDate { get; }
        IQBStringType JobDesc { get; }
    }
    /// <summary>
    /// In this stub the modify request derives from the add request, so a modify object can be
    /// passed to code written for an add. In the SDK the customer add and modify interfaces are
    /// declared separately, and their members differ: for example, the add request carries an
    /// opening balance that the modify request does not.
    /// </summary>
    public interface ICustomerMod : ICustomerAdd
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IEmployeeRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IQBStringType PrintAs { get; }
        IQBStringType Phone { get; }
        IQBStringType Mobile { get; }
        IQBStringType AltPhone { get; }
        IQBStringType Email { get; }
        IQBENEmployeeTypeType EmployeeType { get; }
        IQBENGenderType Gender { get; }
        IQBDateType HiredDate { get; }
        IQBDateType ReleasedDate { get; }
        IQBDateType BirthDate { get; }
        IQBStringType AccountNumber { get; }
        IAddress EmployeeAddress { get; }
    }
    public interface IEmployeeRetList : IQBBase
    {
        IEmployeeRet GetAt(int index);
        int Count { get; }
    }
    public interface IEmployeeAdd : IQBBase
    {
        IQBBoolType IsActive { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IQBStringType PrintAs { get; }
        IQBStringType Email { get; }
        IQBENEmployeeTypeType EmployeeType { get; }
        IQBDateType HiredDate { get; }
        IQBDateType ReleasedDate { get; }
        IQBStringType AccountNumber { get; }
    }
    /// <summary>
    /// As with the customer types, this stub derives the modify interface from the add interface,
    /// while the SDK declares the two separately.
    /// </summary>
    public interface IEmployeeMod : IEmployeeAdd
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IVendorRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBStringType CompanyName { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IQBStringType Contact { get; }
        IQBStringType AltPhone { get; }
        IQBStringType NameOnCheck { get; }
        IQBStringType AccountNumber { get; }
    }
    public interface IVendorRetList : IQBBase
    {
        IVendorRet GetAt(int index);
        int Count { get; }
    }
    public interface IVendorAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBStringType CompanyName { get; }
        IQBStringType Salutation { get; }
        IQBStringType FirstName { get; }
        IQBStringType MiddleName { get; }
        IQBStringType LastName { get; }
        IQBStringType AltPhone { get; }
        IQBStringType Contact { get; }
        IQBStringType NameOnCheck { get; }
        IQBStringType AccountNumber { get; }
    }
    /// <summary>
    /// The vendor modify interface derives from the add interface here, which the SDK does not do.
    /// </summary>
    public interface IVendorMod : IVendorAdd
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IClassRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IQBIntType Sublevel { get; }
    }
    public interface IClassRetList : IQBBase
    {
        IClassRet GetAt(int index);
        int Count { get; }
    }
    public interface IClassAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
    }
    /// <summary>
    /// The class modify interface derives from the add interface here, while in the SDK the two are
    /// separate interfaces.
    /// </summary>
    public interface IClassMod : IClassAdd
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IAccountRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IQBIntType Sublevel { get; }
        IQBENAccountTypeType AccountType { get; }
        IQBStringType AccountNumber { get; }
        IQBStringType Desc { get; }
    }
    public interface IAccountRetList : IQBBase
    {
        IAccountRet GetAt(int index);
        int Count { get; }
    }
    public interface IAccountAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBENAccountTypeType AccountType { get; }
        IQBStringType AccountNumber { get; }
        IQBStringType Desc { get; }
        IQBAmountType OpenBalance { get; }
    }
    /// <summary>
    /// The account modify interface inherits every add member here, including OpenBalance, through
    /// inheritance that the SDK does not declare.
    /// </summary>
    public interface IAccountMod : IAccountAdd
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IORPrice : IQBBase
    {
        IQBPriceType Price { get; }
        IQBPercentType PricePercent { get; }
    }
    public interface IORSalesPurchase : IQBBase
    {
        ISalesOrPurchase SalesOrPurchase { get; }
        ISalesAndPurchase SalesAndPurchase { get; }
    }
    public interface IORSalesPurchaseMod : IQBBase
    {
        ISalesOrPurchaseMod SalesOrPurchaseMod { get; }
    }
    /// <summary>
    /// Service, non-inventory and other-charge results share this base in the stub, so one routine
    /// can read any of them. In the SDK each item result interface is declared on its own.
    /// </summary>
    public interface IItemRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IQBIntType Sublevel { get; }
        IORSalesPurchase ORSalesPurchase { get; }
    }
    public interface IItemServiceRet : IItemRet
    {
    }
    public interface IItemNonInventoryRet : IItemRet
    {
    }
    public interface IItemOtherChargeRet : IItemRet
    {
    }
    public interface IItemServiceRetList : IQBBase
    {
        IItemServiceRet GetAt(int index);
        int Count { get; }
    }
    public interface IItemNonInventoryRetList : IQBBase
    {
        IItemNonInventoryRet GetAt(int index);
        int Count { get; }
    }
    public interface IItemOtherChargeRetList : IQBBase
    {
        IItemOtherChargeRet GetAt(int index);
        int Count { get; }
    }
    /// <summary>
    /// The three item add requests share this base here, unlike in the SDK, where each is declared
    /// on its own.
    /// </summary>
    public interface IItemAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IORSalesPurchase ORSalesPurchase { get; }
    }
    public interface IItemServiceAdd : IItemAdd
    {
    }
    public interface IItemNonInventoryAdd : IItemAdd
    {
    }
    public interface IItemOtherChargeAdd : IItemAdd
    {
    }
    /// <summary>
    /// The three item modify requests share this base here and do not derive from the add requests.
    /// In the SDK each one is a separate interface.
    /// </summary>
    public interface IItemMod : IQBBase
    {
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBBaseRef ParentRef { get; }
        IORSalesPurchaseMod ORSalesPurchaseMod { get; }
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
    }
    public interface IItemServiceMod : IItemMod
    {
    }
    public interface IItemNonInventoryMod : IItemMod
    {
    }
    public interface IItemOtherChargeMod : IItemMod
    {
    }
    public interface IItemSalesTaxRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBStringType ItemDesc { get; }
        IQBPercentType TaxRate { get; }
        IQBBaseRef TaxVendorRef { get; }
    }
    public interface IItemSalesTaxRetList : IQBBase
    {
        IItemSalesTaxRet GetAt(int index);
        int Count { get; }
    }
    /// <summary>
    /// In this stub, standard and date-driven terms both derive from this base and so expose every
    /// field of both kinds. In the SDK the two are separate interfaces: the due-days and
    /// discount-days counts belong to standard terms, and the day-of-month fields belong to
    /// date-driven terms.
    /// </summary>
    public interface ITermsRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Name { get; }
        IQBBoolType IsActive { get; }
        IQBPercentType DiscountPct { get; }
        IQBIntType StdDueDays { get; }
        IQBIntType StdDiscountDays { get; }
        IQBIntType DayOfMonthDue { get; }
        IQBIntType DiscountDayOfMonth { get; }
    }
    public interface IStandardTermsRet : ITermsRet
    {
    }
    public interface IDateDrivenTermsRet : ITermsRet
    {
    }
    public interface IORTermsRet : IQBBase
    {
        IStandardTermsRet StandardTermsRet { get; }
        IDateDrivenTermsRet DateDrivenTermsRet { get; }
    }
    public interface IORTermsRetList : IQBBase
    {
        IORTermsRet GetAt(int index);
        int Count { get; }
    }
}

// Stand-in for the QuickBooks SDK (QBFC13): the enumerations that the program names, with the values it uses.
namespace Interop.QBFC13
{
    public enum ENActiveStatus { asActiveOnly, asInactiveOnly, asAll }
    public enum ENMatchCriterion { mcStartsWith, mcContains, mcEndsWith }
    public enum ENRqOnError { roeContinue }
    public enum ENOpenMode { omDontCare }
    public enum ENmetaData { mdNoMetaData }
    public enum ENBillableStatus { bsBillable, bsNotBillable, bsHasBeenBilled }
    public enum ENEmployeeType { etOfficer, etOwner, etRegular, etStatutory }
    public enum ENGender { gFemale, gMale }
    public enum ENAccountType
    {
        atAccountsPayable, atAccountsReceivable, atBank, atCostOfGoodsSold, atCreditCard, atEquity, atExpense, atFixedAsset,
        atIncome, atLongTermLiability, atNonPosting, atOtherAsset, atOtherCurrentAsset, atOtherCurrentLiability, atOtherExpense, atOtherIncome
    }
    public enum ENResponseType { rtBillQueryRs, rtCreditCardChargeQueryRs, rtCheckQueryRs }
    public enum ENObjectType { otBillRetList, otCreditCardChargeRetList, otCheckRetList }
}

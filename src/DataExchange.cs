/*
 * Turns QBFC list records (sales reps, sales tax items, accounts, service, non-inventory and
 * other-charge items, and payroll wage items) into hand-built JSON strings. Each string goes with
 * a target from APIUrl to updateData, and the method returns whatever that call returns. Every
 * builder follows one pattern: open with "{", append each field the record actually carries as a
 * quoted "key":"value" pair with a trailing comma, always append userId, then cut the last comma
 * and close the object. Free text is escaped through JsonText, and most account and item text is
 * HTML-encoded first. On any exception a builder passes it to logExceptions with an entity tag and
 * returns "0"; SendErrorToEZ separately reports an error message tagged with whichever of errExpId
 * or errTimeId is set.
 */
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.Windows.Forms;
using JalveDor.Data;
using System.IO.Compression;
using System.Net;
using Interop.QBFC13;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        //Sales Rep
        private String SendSalesRepToEZ(ISalesRepRet sSalesRet)
        {
            // Builds the sales-rep payload for APIUrl.addSalesRep. Each QBFC property is null when
            // the record doesn't carry that field, so every key is optional except userId.
            try
            {
                // Each field is appended as "key":"value", with a trailing comma every time, and
                // the comma after the last pair is cut off just before sending.
                String jsonStr = "{";
                if (sSalesRet.TimeModified != null)
                {
                    // The date is written as MM/dd/yyyy and the time of day is dropped; in a .NET
                    // custom format each slash becomes the current culture's date separator.
                    jsonStr += "\"QBModifiedDate\":\"" + sSalesRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (sSalesRet.IsActive != null)
                {
                    // Concatenating the bool writes True or False, so Status reaches the server as
                    // a quoted string, not a JSON boolean.
                    jsonStr += "\"Status\":\"" + sSalesRet.IsActive.GetValue() + "\",";
                }
                if (sSalesRet.Initial != null)
                {
                    jsonStr = jsonStr + "\"Initials\":\"" + JsonText(sSalesRet.Initial.GetValue()) + "\",";
                }
                // The entity reference adds up to three keys, each checked on its own, so a ref
                // that carries only a FullName yields just EntityRefFullName.
                if (sSalesRet.SalesRepEntityRef != null)
                {
                    if (sSalesRet.SalesRepEntityRef.ListID != null)
                        jsonStr += "\"EntityRefListID\":\"" + JsonText(sSalesRet.SalesRepEntityRef.ListID.GetValue()) + "\",";
                    if (sSalesRet.SalesRepEntityRef.FullName != null)
                        jsonStr += "\"EntityRefFullName\":\"" + JsonText(sSalesRet.SalesRepEntityRef.FullName.GetValue()) + "\",";
                    if (sSalesRet.SalesRepEntityRef.Type != null)
                    {
                        // Type is an enum value; concatenation writes its member name, and it is
                        // not passed through JsonText.
                        jsonStr = jsonStr + "\"EntityType\":\"" + sSalesRet.SalesRepEntityRef.Type.GetValue() + "\",";
                    }
                }
                if (sSalesRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + JsonText(sSalesRet.EditSequence.GetValue()) + "\",";
                }
                if (sSalesRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + JsonText(sSalesRet.ListID.GetValue()) + "\",";
                }
                // userId is appended unconditionally, which guarantees at least one trailing comma
                // for the Substring below to remove.
                jsonStr += "\"userId\":\"" + userId + "\",";
                // Drops the final comma and closes the object. Example: with only ListID A1 and
                // userId 7 the string is {"QBListID":"A1","userId":"7", and becomes
                // {"QBListID":"A1","userId":"7"}.
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                // The string returned by updateData is passed back to the caller unchanged.
                return updateData(APIUrl.addSalesRep, jsonStr);
            }
            catch (Exception ex)
            {
                // A failure while reading the record or sending it is logged under the "salesrep"
                // tag and reported to the caller as "0".
                logExceptions(ex, "salesrep");
                return "0";
            }
        }
        /*Sales Tax Item Service*/
        private String SendSalesTaxItemstoEZ(IItemSalesTaxRet mSltRet)
        {
            // Builds the sales-tax-item payload for APIUrl.addTaxRate with the same optional-field
            // pattern as the sales-rep builder, plus one extra lookup that resolves the tax
            // vendor.
            try
            {
                String jsonStr = "{";
                if (mSltRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mSltRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mSltRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mSltRet.IsActive.GetValue() + "\",";
                }
                if (mSltRet.Name != null)
                {
                    jsonStr += "\"TaxItemName\":\"" + JsonText(mSltRet.Name.GetValue()) + "\",";
                }
                if (mSltRet.TaxRate != null)
                {
                    // TaxRate is a number turned into text by concatenation, so its decimal
                    // separator follows the current culture's number formatting.
                    jsonStr += "\"TaxRate\":\"" + mSltRet.TaxRate.GetValue() + "\",";
                }
                #region <TaxVendorRef>
                // The vendor is resolved through a separate updateData call to
                // APIUrl.GetVendorDetails before this payload is sent. The ref and its ListID must
                // both be present, or the vendor keys are left out.
                if (mSltRet.TaxVendorRef != null && mSltRet.TaxVendorRef.ListID != null)
                {
                    // The lookup request is its own small JSON object that carries the vendor
                    // ListID and userId.
                    string VendorDetails = "{\"VendorID\":\"" + JsonText(mSltRet.TaxVendorRef.ListID.GetValue()) + "\",\"userId\":\"" + userId + "\"}";
                    var resp = updateData(APIUrl.GetVendorDetails, VendorDetails);
                    // A response that contains NotFound skips the vendor keys, but the rest of the
                    // payload is still built and sent.
                    if (!resp.Contains("NotFound"))
                    {
                        // The response is read as caret-separated text, id first and name second.
                        // Example: "12^Tax Office" with surrounding quotes splits into "12 and Tax
                        // Office", and removing the quotes and trimming leaves 12 and Tax Office.
                        string[] respArray = resp.Split('^');
                        // Convert.ToInt32 throws on a non-numeric id, and a response without a
                        // caret has no second element. Either exception lands in the catch below,
                        // and the whole send returns "0".
                        jsonStr = jsonStr + "\"VendorID\":\"" + System.Convert.ToInt32(respArray[0].Replace("\"", string.Empty).Trim()) + "\",";
                        jsonStr = jsonStr + "\"VendorName\":\"" + JsonText(respArray[1].Replace("\"", string.Empty).Trim()) + "\",";
                    }
                }
                #endregion
                if (mSltRet.ItemDesc != null)
                {
                    // The item description is written as TaxDesc, escaped through JsonText with no
                    // HTML encoding.
                    jsonStr = jsonStr + "\"TaxDesc\":\"" + JsonText(mSltRet.ItemDesc.GetValue()) + "\",";
                }
                if (mSltRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + JsonText(mSltRet.EditSequence.GetValue()) + "\",";
                }
                if (mSltRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + JsonText(mSltRet.ListID.GetValue()) + "\",";
                }
                // As in every builder, userId is the final pair, so the comma trimmed next is
                // always the one after it.
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                return updateData(APIUrl.addTaxRate, jsonStr);
            }
            catch (Exception ex)
            {
                // Failures here are tagged "salestaxitems" for logExceptions.
                logExceptions(ex, "salestaxitems");
                return "0";
            }
        }
        /*Account Publish to EZ*/
        private String SendAccountToEZ(IAccountRet mGLRet)
        {
            // Builds the chart-of-accounts payload for APIUrl.addAcc. Text fields are
            // HTML-encoded, and free-text names and descriptions are also JSON-escaped.
            try
            {
                String jsonStr = "{";
                if (mGLRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mGLRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mGLRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mGLRet.IsActive.GetValue() + "\",";
                }
                if (mGLRet.FullName != null)
                {
                    // When the log flag is on, the raw name is also sent to APIUrl.logErrorFile as
                    // a plain string, not JSON, with each backslash doubled. The result of that
                    // call is ignored.
                    if(log)
                    updateData(APIUrl.logErrorFile, "Account:ACcountfullName for user:" + userId + ":" + mGLRet.FullName.GetValue().Replace("\\", "\\\\"));
                    // HTML encoding runs before JSON escaping, so the server receives entities
                    // rather than raw characters. Example: Cash & "Petty" becomes Cash &amp;
                    // &quot;Petty&quot;, which then needs no JSON escaping.
                    jsonStr += "\"AccountFullName\":\"" + JsonText(WebUtility.HtmlEncode(mGLRet.FullName.GetValue())) + "\",";
                }
               
                if (mGLRet.Name != null)
                {
                    if (log)
                    updateData(APIUrl.logErrorFile, "Account:AccountName for user:" + userId + ":" + mGLRet.Name.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mGLRet.Name.GetValue())) + "\",";
                }
                if (mGLRet.AccountType != null)
                {
                    // AccountType is an enum, and GetAsString gives its name. This field and
                    // ListID, EditSequence and AccountNumber below are only HTML-encoded, with no
                    // JsonText pass.
                    jsonStr = jsonStr + "\"AssetType\":\"" + WebUtility.HtmlEncode(mGLRet.AccountType.GetAsString()) + "\",";
                }
                if (mGLRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + WebUtility.HtmlEncode(mGLRet.ListID.GetValue()) + "\",";
                }
                if (mGLRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mGLRet.EditSequence.GetValue()) + "\",";
                }
                if (mGLRet.Desc != null)
                {
                    jsonStr = jsonStr + "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mGLRet.Desc.GetValue())) + "\",";
                }
                if (mGLRet.AccountNumber != null)
                {
                    jsonStr = jsonStr + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mGLRet.AccountNumber.GetValue()) + "\",";
                }
                // ParentRefId carries the parent account's ListID, and Sublevel is written as a
                // plain number string.
                if (mGLRet.ParentRef != null)
                {
                    jsonStr = jsonStr + "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mGLRet.ParentRef.ListID.GetValue()) + "\",";
                }
                if (mGLRet.Sublevel != null)
                {
                    jsonStr = jsonStr + "\"Sublevel\":\"" + mGLRet.Sublevel.GetValue() + "\",";
                }
                // userId closes the list of pairs, so the comma trimmed next is always the one
                // after it.
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
               
                return updateData(APIUrl.addAcc, jsonStr);
            }
            catch (Exception ex)
            {
                // Failures here are tagged "accounts" for logExceptions.
                logExceptions(ex,"accounts");
                return "0";
            }
        }
        /*ItemService Commanded` For Payroll */
        private String SendItemToEZ(IItemServiceRet mItemRet, int taskType)
        {
            // Builds a task payload for APIUrl.addTask from a service item. The taskType supplied
            // by the caller is written as TaskType. The non-inventory and other-charge builders
            // produce the same keys and send to the same endpoint.
            try
            {
                String jsonStr = "{";
                if (mItemRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mItemRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mItemRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mItemRet.IsActive.GetValue() + "\",";
                }
                #region <SalesPurchase>
                // An item's sales and purchase data comes in one of two shapes, SalesOrPurchase or
                // SalesAndPurchase. Each block maps its description, price and account onto the
                // same Description, BillRate and AccountName keys.
                if (mItemRet.ORSalesPurchase.SalesOrPurchase != null)
                {
                    /*SalesOrPurchase*/
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.Desc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null)
                    {
                        // Price and PricePercent both feed BillRate, so the payload does not say
                        // whether the rate is an amount or a percentage; a percentage of 15 is
                        // written as 15.
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue() + "\",";
                        }
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent.GetValue() + "\",";
                        }
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null)
                    {

                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.GetValue())) + "\",";

                        }
                    }

                }

                if (mItemRet.ORSalesPurchase.SalesAndPurchase != null)
                {
                    // For the SalesAndPurchase shape only the sales side (SalesDesc, SalesPrice,
                    // IncomeAccountRef) is read; the purchase-side fields are not sent.
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                    {
                        jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue() + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null)
                    {
                        if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName.GetValue())) + "\",";
                        }
                    }

                }
                #endregion
                // SubLevel, spelled with a capital L here unlike the account payload, carries the
                // item's nesting number as text.
                if (mItemRet.Sublevel != null)
                {
                    jsonStr += "\"SubLevel\":\"" + mItemRet.Sublevel.GetValue() + "\",";
                }
                if (mItemRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + WebUtility.HtmlEncode(mItemRet.ListID.GetValue()) + "\",";
                }
                if (mItemRet.EditSequence != null)
                {
                    jsonStr += "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mItemRet.EditSequence.GetValue()) + "\",";
                }
                if (mItemRet.Name != null)
                {
                    // With log on, the raw Name and then the raw FullName are each sent to
                    // APIUrl.logErrorFile before their payload keys are added.
                    if (log)
                    updateData(APIUrl.logErrorFile, "ServiceItem:TaskName for user:" + userId + ":" + mItemRet.Name.GetValue());
                    jsonStr += "\"TaskName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.Name.GetValue())) + "\",";
                }
                if (mItemRet.FullName != null)
                {
                    if (log)
                    updateData(APIUrl.logErrorFile, "ServiceItem:Full NAme for user:" + userId + ":" + mItemRet.FullName.GetValue());
                    jsonStr += "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.FullName.GetValue())) + "\",";
                }
                // ParentRefId is written only when both the ref and its ListID exist.
                if (mItemRet.ParentRef != null)
                {
                    if (mItemRet.ParentRef.ListID != null)
                        jsonStr += "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mItemRet.ParentRef.ListID.GetValue()) + "\",";

                }
                // TaskType and then userId come last, so the comma trimmed below is always the one
                // after userId.
                jsonStr += "\"TaskType\":\"" + taskType + "\",";
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                return updateData(APIUrl.addTask, jsonStr);
            }
            catch (Exception ex)
            {
                // Failures here are tagged "tasks", the same tag the other task builders use.
                logExceptions(ex,"tasks");
                return "0";
            }
        }
        /*ItemNonInventory Commanded` For Payroll */
        private String SendNonItemToEZ(IItemNonInventoryRet mItemRet, int taskType)
        {
            // Builds the same task payload as SendItemToEZ from a non-inventory item, with the
            // same keys, encoding and endpoint.
            try
            {
                String jsonStr = "{";
                if (mItemRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mItemRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mItemRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mItemRet.IsActive.GetValue() + "\",";
                }
                #region <SalesPurchase>
                // Uses the same two-shape mapping as the service item: description, price and
                // account go to Description, BillRate and AccountName.
                if (mItemRet.ORSalesPurchase.SalesOrPurchase != null)
                {
                    /*SalesOrPurchase*/
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.Desc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null)
                    {
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue() + "\",";
                        }
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent.GetValue() + "\",";
                        }
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null)
                    {

                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.GetValue())) + "\",";

                        }
                    }

                }

                if (mItemRet.ORSalesPurchase.SalesAndPurchase != null)
                {
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                    {
                        jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue() + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null)
                    {
                        if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName.GetValue())) + "\",";
                        }
                    }

                }
                #endregion
                if (mItemRet.Sublevel != null)
                {
                    jsonStr += "\"SubLevel\":\"" + mItemRet.Sublevel.GetValue() + "\",";
                }
                if (mItemRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + WebUtility.HtmlEncode(mItemRet.ListID.GetValue()) + "\",";
                }
                if (mItemRet.EditSequence != null)
                {
                    jsonStr += "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mItemRet.EditSequence.GetValue()) + "\",";
                }
                if (mItemRet.Name != null)
                {
                    // With log on, Name is sent to APIUrl.logErrorFile with backslashes doubled
                    // before its payload key is added; FullName below is handled the same way.
                    if(log)
                    updateData(APIUrl.logErrorFile, "NonInventory:Task Name for user:" + userId + ":" + mItemRet.Name.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"TaskName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.Name.GetValue())) + "\",";
                }
                if (mItemRet.FullName != null)
                {
                    if (log)
                    updateData(APIUrl.logErrorFile, "NonInventory:Full Name for user:" + userId + ":" + mItemRet.FullName.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.FullName.GetValue())) + "\",";
                }
                if (mItemRet.ParentRef != null)
                {
                    if (mItemRet.ParentRef.ListID != null)
                        jsonStr += "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mItemRet.ParentRef.ListID.GetValue()) + "\",";

                }
                // The caller's taskType is what separates these records, since they post to
                // addTask with the same key set as the service items.
                jsonStr += "\"TaskType\":\"" + taskType + "\",";
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                return updateData(APIUrl.addTask, jsonStr);

            }
            catch (Exception ex)
            {
                // Failures here are tagged "tasks", like the other task builders.
                logExceptions(ex, "tasks");
                return "0";
            }
        }
        /*ItemOtherCharge Commanded` For Payroll */
        private String SendOtherChargeToEZ(IItemOtherChargeRet mItemRet, int taskType)
        {
            // Builds the task payload for an other-charge item; the body matches SendNonItemToEZ
            // field for field.
            try
            {
                String jsonStr = "{";
                if (mItemRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mItemRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mItemRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mItemRet.IsActive.GetValue() + "\",";
                }
                #region <SalesPurchase>
                // The same two sales and purchase shapes are read here and mapped onto
                // Description, BillRate and AccountName.
                if (mItemRet.ORSalesPurchase.SalesOrPurchase != null)
                {
                    /*SalesOrPurchase*/
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.Desc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null)
                    {
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue() + "\",";
                        }
                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent != null)
                        {
                            jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent.GetValue() + "\",";
                        }
                    }
                    if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null)
                    {

                        if (mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesOrPurchase.AccountRef.FullName.GetValue())) + "\",";

                        }
                    }

                }

                if (mItemRet.ORSalesPurchase.SalesAndPurchase != null)
                {
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                    {
                        jsonStr += "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue())) + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                    {
                        jsonStr += "\"BillRate\":\"" + mItemRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue() + "\",";
                    }
                    if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null)
                    {
                        if (mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName != null)
                        {
                            //account details
                            jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.FullName.GetValue())) + "\",";
                        }
                    }

                }
                #endregion
                if (mItemRet.Sublevel != null)
                {
                    jsonStr += "\"SubLevel\":\"" + mItemRet.Sublevel.GetValue() + "\",";
                }
                if (mItemRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + WebUtility.HtmlEncode(mItemRet.ListID.GetValue()) + "\",";
                }
                if (mItemRet.EditSequence != null)
                {
                    jsonStr += "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mItemRet.EditSequence.GetValue()) + "\",";
                }
                if (mItemRet.Name != null)
                {
                    // With log on, Name and FullName are each sent raw to APIUrl.logErrorFile,
                    // with backslashes doubled.
                    if(log)
                    updateData(APIUrl.logErrorFile, "OtherCharge:Task Name for user:" + userId + ":" + mItemRet.Name.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"TaskName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.Name.GetValue())) + "\",";
                }
                if (mItemRet.FullName != null)
                {
                    if (log)
                    updateData(APIUrl.logErrorFile,"OtherCharge:Full Name for user:"+userId+":"+ mItemRet.FullName.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.FullName.GetValue())) + "\",";
                }
                if (mItemRet.ParentRef != null)
                {
                    if (mItemRet.ParentRef.ListID != null)
                        jsonStr += "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mItemRet.ParentRef.ListID.GetValue()) + "\",";

                }
                // TaskType carries the caller's value unchanged; for example, taskType 3 becomes
                // "TaskType":"3".
                jsonStr += "\"TaskType\":\"" + taskType + "\",";
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                return updateData(APIUrl.addTask, jsonStr);
            }
            catch (Exception ex)
            {
                // Failures here are tagged "tasks" for logExceptions.
                logExceptions(ex, "tasks");
                return "0";
            }
        }
        /*PayrollItemWage Commanded` For Payroll */
        private String SendPayrollItemWageToEZ(IPayrollItemWageRet mItemRet, int taskType)
        {
            // Builds a task payload from a payroll wage item. It sends fewer keys than the item
            // builders (no Description, BillRate, SubLevel, FullName or ParentRefId) but still
            // posts to APIUrl.addTask.
            try
            {
                String jsonStr = "{";
                if (mItemRet.TimeModified != null)
                {
                    jsonStr += "\"QBModifiedDate\":\"" + mItemRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mItemRet.IsActive != null)
                {
                    jsonStr += "\"Status\":\"" + mItemRet.IsActive.GetValue() + "\",";
                }
                if (mItemRet.ListID != null)
                {
                    jsonStr += "\"QBListID\":\"" + WebUtility.HtmlEncode(mItemRet.ListID.GetValue()) + "\",";
                }
                // The wage item's account comes from ExpenseAccountRef and is mapped to the same
                // AccountName key that the item builders fill from their sales or income account.
                if (mItemRet.ExpenseAccountRef != null)
                {
                    if (mItemRet.ExpenseAccountRef.FullName != null)
                    {
                        //account details
                        jsonStr += "\"AccountName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.ExpenseAccountRef.FullName.GetValue())) + "\",";
                    }
                }
                if (mItemRet.EditSequence != null)
                {
                    jsonStr += "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mItemRet.EditSequence.GetValue()) + "\",";
                }
                if (mItemRet.Name != null)
                {
                    if (log)
                    updateData(APIUrl.logErrorFile, "PayrollWage:TaskName for user:" + userId + ":" + mItemRet.Name.GetValue().Replace("\\", "\\\\"));
                    jsonStr += "\"TaskName\":\"" + JsonText(WebUtility.HtmlEncode(mItemRet.Name.GetValue())) + "\",";
                }
                jsonStr += "\"TaskType\":\"" + taskType + "\",";
                jsonStr += "\"userId\":\"" + userId + "\",";
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1) + "}";
                return updateData(APIUrl.addTask, jsonStr);
            }
            catch (Exception ex)
            {
                logExceptions(ex, "tasks");
                return "0";
            }
        }
        /// <summary>
        /// Reports an error message for an entity to APIUrl.logError. tleid takes errExpId when it
        /// is positive, otherwise errTimeId when that is positive, otherwise 0. For example,
        /// errExpId 0 and errTimeId 42 give "tleid":"42", and when both are positive errExpId wins.
        /// </summary>
        private String SendErrorToEZ(string entity, string error)
        {
            string jsonStr = "";
            // entity goes into the JSON as given, while error is HTML-encoded and then
            // JSON-escaped.
            if (errExpId > 0)
                jsonStr = "{\"tleid\":\"" + errExpId + "\",\"entity\":\"" + entity + "\",\"userId\":\"" + userId + "\",\"error\":\"" + JsonText(WebUtility.HtmlEncode(error)) + "\"}";
            else if (errTimeId > 0)
                jsonStr = "{\"tleid\":\"" + errTimeId + "\",\"entity\":\"" + entity + "\",\"userId\":\"" + userId + "\",\"error\":\"" + JsonText(WebUtility.HtmlEncode(error)) + "\"}";
            else
                jsonStr = "{\"tleid\":\"" + 0 + "\",\"entity\":\"" + entity + "\",\"userId\":\"" + userId + "\",\"error\":\"" + JsonText(WebUtility.HtmlEncode(error)) + "\"}";
            // There is no try/catch here, so an exception from updateData reaches the caller;
            // otherwise the method returns "0" whatever updateData answers.
            updateData(APIUrl.logError, jsonStr);
            return "0";
        }
        /// <summary>
        /// Escapes a string so it can sit between quotes in a hand-built JSON string.
        /// JsonConvert.ToString returns a complete JSON string literal with its surrounding double
        /// quotes, and the Substring keeps everything but the first and last character.
        /// </summary>
        private static string JsonText(string value)
        {
            // A null value becomes empty, so the caller still writes the key with an empty value;
            // an empty string also yields empty, since its literal is just two quotes.
            if (value == null)
                return string.Empty;
            string quoted = JsonConvert.ToString(value);
            // Example: a"b\c gives the literal "a\"b\\c" with outer quotes, and trimming those
            // leaves a\"b\\c, ready to sit inside the caller's own quotes.
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}

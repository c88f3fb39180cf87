/*
 * Turns three kinds of QBFC13 list records (customers, other names and employees) into JSON text
 * and passes each one to updateData with the matching API address, returning what updateData
 * returns. Each method builds the object by hand with string concatenation. It opens with "{" and
 * appends a "Key":"Value", pair only for fields that are present on the record. Free text goes
 * through WebUtility.HtmlEncode and then JsonText. Finally it appends userId, cuts the trailing
 * comma and closes the brace. The methods share the form's userId, log flag and objHome fields and
 * its updateData and logExceptions helpers. Both other-name and employee records go to the addEmp
 * address.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the customer payload and sends it to APIUrl.addCust. Any exception during
        /// building, logging or sending is caught, so callers get either updateData's reply or the
        /// string "0".
        /// </summary>
        private String SendCustomerToEZ(Interop.QBFC13.ICustomerRet mProjRet)
        {
            try
            {
                // Every pair appended below ends with a comma, and the closing step always removes
                // exactly one character. The text between "{" and that step must therefore always
                // end in a comma.
                String jsonStr = "{";

                if (mProjRet.TimeModified != null)
                {
                    // The custom format gives two-digit month and day and a four-digit year. The
                    // "/" in a .NET custom format is the current culture's date separator, so the
                    // output follows that culture.
                    jsonStr = jsonStr + "\"QBModifiedDate\":\"" + mProjRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }

                if (mProjRet.Name != null)
                {
                    // When log is set, the raw, unencoded name is sent to the logErrorFile address
                    // before it is added. The reply from that call is ignored, but an exception it
                    // throws still ends in the catch block and returns "0".
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:ProjectName for user:" + userId + ":" + mProjRet.Name.GetValue());
                    // The order of encoding matters: HtmlEncode runs first and JsonText gets its
                    // output. For example, "Smith & Sons" reaches JsonText as "Smith &amp; Sons",
                    // and the receiver sees the HTML entity, not the raw ampersand.
                    jsonStr = jsonStr + "\"ProjectName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Name.GetValue())) + "\",";

                }
                if (mProjRet.IsActive != null)
                {
                    // IsActive holds a bool, and concatenation writes it with bool.ToString. The
                    // value is sent as the quoted text "True" or "False", not as a JSON boolean.
                    jsonStr = jsonStr + "\"Status\":\"" + mProjRet.IsActive.GetValue() + "\",";
                }

                if (mProjRet.Salutation != null)
                {
                    jsonStr = jsonStr + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Salutation.GetValue())) + "\",";
                }

                if (mProjRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:FirstName for user:" + userId + ":" + mProjRet.FirstName.GetValue());


                    jsonStr = jsonStr + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.FirstName.GetValue())) + "\",";

                }
                if (mProjRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:LastName for user:" + userId + ":" + mProjRet.LastName.GetValue() );


                    jsonStr = jsonStr + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.LastName.GetValue())) + "\",";

                }
                if (mProjRet.Sublevel != null)
                {
                    // The sublevel number is written as quoted text with no encoding, so the
                    // receiver gets a string such as "2", not a JSON number.
                    jsonStr = jsonStr + "\"SubLevel\":\"" + mProjRet.Sublevel.GetValue() + "\",";
                }
                if (mProjRet.CompanyName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:CompanyName for user:" + userId + ":" + mProjRet.CompanyName.GetValue());

                    jsonStr = jsonStr + "\"CompanyName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.CompanyName.GetValue())) + "\",";
                }
                if (mProjRet.ListID != null)
                {
                    // ListID and EditSequence are only HTML-encoded and skip JsonText, unlike the
                    // name and address fields. The same holds for AccountNumber, Phone, AltPhone
                    // and Fax below.
                    jsonStr = jsonStr + "\"QBListID\":\"" + WebUtility.HtmlEncode(mProjRet.ListID.GetValue()) + "\",";
                }
                if (mProjRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mProjRet.EditSequence.GetValue()) + "\",";
                }
                if (mProjRet.AccountNumber != null)
                {
                    jsonStr = jsonStr + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mProjRet.AccountNumber.GetValue()) + "\",";
                }
                if (mProjRet.FullName != null)
                {
                    jsonStr = jsonStr + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.FullName.GetValue())) + "\",";
                }
                if (mProjRet.JobStartDate != null)
                {
                    jsonStr = jsonStr + "\"BeginDate\":\"" + mProjRet.JobStartDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mProjRet.JobDesc != null)
                {
                    jsonStr = jsonStr + "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.JobDesc.GetValue())) + "\",";
                }
                if (mProjRet.MiddleName != null)
                {
                    jsonStr = jsonStr + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.MiddleName.GetValue())) + "\",";
                }
                // A parent ID is sent only when both the reference and its ListID are present. A
                // top-level customer therefore sends no ParentRefId key at all, rather than an
                // empty one.
                if (mProjRet.ParentRef != null)
                {
                    if (mProjRet.ParentRef.ListID != null)
                    {
                        jsonStr = jsonStr + "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mProjRet.ParentRef.ListID.GetValue()) + "\",";
                    }
                }
                // Each address line is checked on its own, so a bill address with only Addr1 and
                // City yields just BillAddress1 and BillCity. The whole group is skipped when
                // there is no bill address.
                if (mProjRet.BillAddress != null)
                {
                    if (mProjRet.BillAddress.Addr1 != null)
                        jsonStr = jsonStr + "\"BillAddress1\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr1.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr2 != null)
                        jsonStr = jsonStr + "\"BillAddress2\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr2.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr3 != null)
                        jsonStr = jsonStr + "\"BillAddress3\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr3.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr4 != null)
                        jsonStr = jsonStr + "\"BillAddress4\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr4.GetValue())) + "\",";
                    if (mProjRet.BillAddress.City != null)
                        jsonStr = jsonStr + "\"BillCity\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.City.GetValue())) + "\",";
                    if (mProjRet.BillAddress.State != null)
                        jsonStr = jsonStr + "\"BillState\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.State.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Country != null)
                        jsonStr = jsonStr + "\"BillCountry\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Country.GetValue())) + "\",";
                    if (mProjRet.BillAddress.PostalCode != null)
                        jsonStr = jsonStr + "\"BillZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.PostalCode.GetValue())) + "\",";
                }
                // Uses the same per-field pattern as the bill address, with Ship-prefixed keys.
                if (mProjRet.ShipAddress != null)
                {
                    if (mProjRet.ShipAddress.Addr1 != null)
                        jsonStr = jsonStr + "\"ShipAddress1\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr1.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr2 != null)
                        jsonStr = jsonStr + "\"ShipAddress2\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr2.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr3 != null)
                        jsonStr = jsonStr + "\"ShipAddress3\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr3.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr4 != null)
                        jsonStr = jsonStr + "\"ShipAddress4\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr4.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.City != null)
                        jsonStr = jsonStr + "\"ShipCity\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.City.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.State != null)
                        jsonStr = jsonStr + "\"ShipState\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.State.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Country != null)
                        jsonStr = jsonStr + "\"ShipCountry\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Country.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.PostalCode != null)
                        jsonStr = jsonStr + "\"ShipZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.PostalCode.GetValue())) + "\",";
                }

                if (mProjRet.Phone != null)
                {
                    jsonStr = jsonStr + "\"Phone\":\"" + WebUtility.HtmlEncode(mProjRet.Phone.GetValue()) + "\",";
                }
                if (mProjRet.AltPhone != null)
                {
                    jsonStr = jsonStr + "\"AltPhone\":\"" + WebUtility.HtmlEncode(mProjRet.AltPhone.GetValue()) + "\",";
                }
                if (mProjRet.Fax != null)
                {
                    jsonStr = jsonStr + "\"Fax\":\"" + WebUtility.HtmlEncode(mProjRet.Fax.GetValue()) + "\",";
                }
                if (mProjRet.Email != null)
                {
                    jsonStr = jsonStr + "\"Email\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Email.GetValue())) + "\",";
                }
                // PaymentTermsID is added only for invoice users, and then only when the customer
                // has a TermsRef. The ListID value is written without any encoding.
                if (JalveDor.Data.Global.InvoiceUser)
                {
                    if (mProjRet.TermsRef != null)
                    {
                        jsonStr = jsonStr + "\"PaymentTermsID\":\"" + mProjRet.TermsRef.ListID.GetValue() + "\",";
                    }

                }

                // userId is appended unconditionally. Even a record with no fields present still
                // ends in a comma, so the trim below always removes a comma and never a quote.
                jsonStr = jsonStr + "\"userId\":\"" + userId + "\",";
            
                // The value stored in objHome under "BringNewProjectsAsClosed" is written as it
                // stands, through its string form, under the key BringProjectOpen, with no
                // encoding.
                jsonStr = jsonStr + "\"BringProjectOpen\":\"" + objHome["BringNewProjectsAsClosed"] + "\",";

                // Removes the last comma and closes the object. For example,
                // "{\"Status\":\"True\",\"userId\":\"7\"," becomes
                // "{\"Status\":\"True\",\"userId\":\"7\"}".
                jsonStr = jsonStr.Substring(0, (jsonStr.Length - 1)) + "}";

                // The reply from updateData is handed back unchanged as this method's result.
                return updateData(JalveDor.Data.APIUrl.addCust, jsonStr);

            }

            catch (Exception ex)
            {
                // Logged under the "projects" tag. "0" is the only value this method returns for a
                // failure it catches itself.
                logExceptions(ex, "projects");
                return "0";

            }

        }


        /// <summary>
        /// Builds the payload for an other-name record and sends it to the same addEmp address that
        /// employees use. The flag at the end sets these records apart.
        /// </summary>
        private String SendOtherNameToEZ(Interop.QBFC13.IOtherNameRet mEmpRet)
        {
            try
            {
                String jsonStr = "{";
                if (mEmpRet.TimeModified != null)
                {
                    jsonStr = jsonStr + "\"QBModifiedDate\":\"" + mEmpRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.IsActive != null)
                {
                    jsonStr = jsonStr + "\"Status\":\"" + mEmpRet.IsActive.GetValue() + "\",";
                }

                if (mEmpRet.Salutation != null)
                {
                    jsonStr = jsonStr + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Salutation.GetValue())) + "\",";
                }
                if (mEmpRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:First name for user:" + userId + ":" + mEmpRet.FirstName.GetValue());

                    jsonStr = jsonStr + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.FirstName.GetValue())) + "\",";

                }
                
                if (mEmpRet.MiddleName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:Middle name for user:" + userId + ":" + mEmpRet.MiddleName.GetValue());

                    jsonStr = jsonStr + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.MiddleName.GetValue())) + "\",";
                }
                if (mEmpRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:LastName for user:" + userId + ":" + mEmpRet.LastName.GetValue());


                    jsonStr = jsonStr + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.LastName.GetValue())) + "\",";

                }
              
                // Name is sent as FullName here, while the customer method sends Name as
                // ProjectName and its own FullName field separately.
                if (mEmpRet.Name != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:FullName for user:" + userId + ":" + mEmpRet.Name.GetValue());

                    jsonStr = jsonStr + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Name.GetValue())) + "\",";
                }
               
                if (mEmpRet.Email != null)
                {
                    // The key here is EmailAddress, matching the employee payload rather than the
                    // customer payload's Email key.
                    jsonStr = jsonStr + "\"EmailAddress\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Email.GetValue())) + "\",";
                }
               
                if (mEmpRet.ListID != null)
                {
                    jsonStr = jsonStr + "\"QBListID\":\"" + WebUtility.HtmlEncode(mEmpRet.ListID.GetValue()) + "\",";
                }
                if (mEmpRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mEmpRet.EditSequence.GetValue()) + "\",";
                }
                if (mEmpRet.AccountNumber != null)
                {
                    jsonStr = jsonStr + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mEmpRet.AccountNumber.GetValue()) + "\",";
                }
                // Other-name addresses use the same Home-prefixed keys as employee addresses.
                // Either record type fills the same address fields at the receiver.
                if (mEmpRet.OtherNameAddress != null)
                {
                    if (mEmpRet.OtherNameAddress.Addr1 != null)
                        jsonStr = jsonStr + "\"HomeLine1\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr1.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr2 != null)
                        jsonStr = jsonStr + "\"HomeLine2\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr2.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr3 != null)
                        jsonStr = jsonStr + "\"HomeLine3\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr3.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr4 != null)
                        jsonStr = jsonStr + "\"HomeLine4\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr4.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.City != null)
                        jsonStr = jsonStr + "\"HomeCity\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.City.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.State != null)
                        jsonStr = jsonStr + "\"HomeState\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.State.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.PostalCode != null)
                        jsonStr = jsonStr + "\"HomeZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.PostalCode.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Country != null)
                        jsonStr = jsonStr + "\"HomeCountry\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Country.GetValue())) + "\",";
                    
                }

                if (mEmpRet.Phone != null)
                {
                    // The other name's main Phone becomes HomePhone. The employee method fills
                    // HomePhone from AltPhone and sends Phone as OfficePhone instead.
                    jsonStr = jsonStr + "\"HomePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Phone.GetValue()) + "\",";
                }

                jsonStr = jsonStr + "\"userId\":\"" + userId + "\",";
                // OtherFlag1 is always the text "1". It is the one key this payload adds that the
                // employee payload never sends, although both go to addEmp.
                jsonStr = jsonStr + "\"OtherFlag1\":\"" + 
                    1 + "\",";
                // userId and OtherFlag1 are always appended, so the character removed here is
                // always OtherFlag1's trailing comma.
                jsonStr = jsonStr.Substring(0, (jsonStr.Length - 1)) + "}";

                // Returns updateData's reply as is.
                return updateData(JalveDor.Data.APIUrl.addEmp, jsonStr);

            }
            catch (Exception ex)
            {
                // Logged under the "employees" tag, the same tag the employee method uses, and
                // returns "0".
                logExceptions(ex, "employees");
                return "0";
            }

        }

        /// <summary>
        /// Builds the employee payload for addEmp. It adds dates, gender, employee type and three
        /// phone numbers that the other-name payload does not carry, and no OtherFlag1.
        /// </summary>
        private String SendEmployeeToEZ(Interop.QBFC13.IEmployeeRet mEmpRet)
        {
            try
            {
                String jsonStr = "{";
                if (mEmpRet.TimeModified != null)
                {
                    jsonStr = jsonStr + "\"QBModifiedDate\":\"" + mEmpRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.IsActive != null)
                {
                    jsonStr = jsonStr + "\"Status\":\"" + mEmpRet.IsActive.GetValue() + "\",";
                }

                if (mEmpRet.Salutation != null)
                {
                    jsonStr = jsonStr + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Salutation.GetValue())) + "\",";
                }
                if (mEmpRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:First name for user:" + userId + ":" + mEmpRet.FirstName.GetValue());

                    jsonStr = jsonStr + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.FirstName.GetValue())) + "\",";
                }
                if (mEmpRet.MiddleName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Middle for user:" + userId + ":" + mEmpRet.MiddleName.GetValue());

                    jsonStr = jsonStr + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.MiddleName.GetValue())) + "\",";
                }
                if (mEmpRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Last Name  for user:" + userId + ":" + mEmpRet.LastName.GetValue());


                    jsonStr = jsonStr + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.LastName.GetValue())) + "\",";

                }
                if (mEmpRet.Name != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Full name for user:" + userId + ":" + mEmpRet.Name.GetValue());

                    jsonStr = jsonStr + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Name.GetValue())) + "\",";
                }
                if (mEmpRet.EmployeeType != null)
                {

                    // The enum value's name is lowercased so that the case labels below match it
                    // whatever its casing.
                    String _type = mEmpRet.EmployeeType.GetValue().ToString().ToLower();

                    // Four enum names are mapped to display labels. For example, "etregular"
                    // becomes "Regular - Hourly" and "etstatutory" becomes "Other". Any other
                    // value falls through and is sent as its lowercased enum name.
                    switch (_type)
                    {
                        case "etregular":
                            _type = "Regular - Hourly";
                            break;
                        case "etowner":
                            _type = "Owner";
                            break;
                        case "etofficer":
                            _type = "Officer";
                            break;
                        case "etstatutory":
                            _type = "Other";
                            break;


                    }

                    // The type text is not passed through HtmlEncode or JsonText. Only backslashes
                    // are doubled here, so a backslash cannot start a JSON escape.
                    if (!string.IsNullOrEmpty(_type))
                        jsonStr = jsonStr + "\"Type\":\"" + _type.Replace(@"\", @"\\") + "\",";
                }
                if (mEmpRet.Email != null)
                {
                    jsonStr = jsonStr + "\"EmailAddress\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Email.GetValue())) + "\",";
                }
                if (mEmpRet.ReleasedDate != null)
                {
                    // ReleasedDate is sent as TerminationDate and HiredDate as HireDate, both in
                    // the same two-digit month and day format as QBModifiedDate.
                    jsonStr = jsonStr + "\"TerminationDate\":\"" + mEmpRet.ReleasedDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.HiredDate != null)
                {
                    jsonStr = jsonStr + "\"HireDate\":\"" + mEmpRet.HiredDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.ListID != null)
                {
                    jsonStr = jsonStr + "\"QBListID\":\"" + WebUtility.HtmlEncode(mEmpRet.ListID.GetValue()) + "\",";
                }
                if (mEmpRet.EditSequence != null)
                {
                    jsonStr = jsonStr + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mEmpRet.EditSequence.GetValue()) + "\",";
                }
                if (mEmpRet.PrintAs != null)
                {
                    jsonStr = jsonStr + "\"PrintAs\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.PrintAs.GetValue())) + "\",";
                }
                if (mEmpRet.AccountNumber != null)
                {
                    jsonStr = jsonStr + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mEmpRet.AccountNumber.GetValue()) + "\",";
                }
                if (mEmpRet.Gender != null)
                {
                    // Gender is written through its string form with no encoding, so the receiver
                    // gets the enum member's name.
                    jsonStr = jsonStr + "\"Gender\":\"" + mEmpRet.Gender.GetValue() + "\",";
                }
                if (mEmpRet.EmployeeAddress != null)
                {
                    if (mEmpRet.EmployeeAddress.Addr1 != null)
                        jsonStr = jsonStr + "\"HomeLine1\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr1.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr2 != null)
                        jsonStr = jsonStr + "\"HomeLine2\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr2.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr3 != null)
                        jsonStr = jsonStr + "\"HomeLine3\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr3.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr4 != null)
                        jsonStr = jsonStr + "\"HomeLine4\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr4.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.City != null)
                        jsonStr = jsonStr + "\"HomeCity\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.City.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.State != null)
                        jsonStr = jsonStr + "\"HomeState\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.State.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.PostalCode != null)
                        jsonStr = jsonStr + "\"HomeZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.PostalCode.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Country != null)
                        jsonStr = jsonStr + "\"HomeCountry\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Country.GetValue())) + "\",";
               
                }

                // Phone numbers are remapped: Phone becomes OfficePhone, AltPhone becomes
                // HomePhone and Mobile becomes CellPhone. Each is only HTML-encoded.
                if (mEmpRet.Phone != null)
                {
                    jsonStr = jsonStr + "\"OfficePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Phone.GetValue()) + "\",";
                }
                if (mEmpRet.AltPhone != null)
                {
                    jsonStr = jsonStr + "\"HomePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.AltPhone.GetValue()) + "\",";
                }
                if (mEmpRet.Mobile != null)
                {
                    jsonStr = jsonStr + "\"CellPhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Mobile.GetValue()) + "\",";
                }
                if (mEmpRet.BirthDate != null)
                {
                    // Birthday uses the same two-digit month and day format as the other dates.
                    jsonStr = jsonStr + "\"Birthday\":\"" + mEmpRet.BirthDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                jsonStr = jsonStr + "\"userId\":\"" + userId + "\",";
                // userId is the last pair added, so the comma removed here is always its own.
                jsonStr = jsonStr.Substring(0, (jsonStr.Length - 1)) + "}";

                // Returns updateData's reply as is.
                return updateData(JalveDor.Data.APIUrl.addEmp, jsonStr);

            }
            catch (Exception ex)
            {
                // Any exception from building, from the optional log calls or from sending ends
                // here. The caller then gets "0".
                logExceptions(ex, "employees");
                return "0";
            }

        }

    }

}

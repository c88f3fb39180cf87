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
        private String SendCustomerToEZ(Interop.QBFC13.ICustomerRet mProjRet)
        {
            try
            {
                String _ActiveOnQB = "{";

                if (mProjRet.TimeModified != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBModifiedDate\":\"" + mProjRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }

                if (mProjRet.Name != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:ProjectName for user:" + userId + ":" + mProjRet.Name.GetValue());
                    _ActiveOnQB = _ActiveOnQB + "\"ProjectName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Name.GetValue())) + "\",";

                }
                if (mProjRet.IsActive != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Status\":\"" + mProjRet.IsActive.GetValue() + "\",";
                }

                if (mProjRet.Salutation != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Salutation.GetValue())) + "\",";
                }

                if (mProjRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:FirstName for user:" + userId + ":" + mProjRet.FirstName.GetValue());


                    _ActiveOnQB = _ActiveOnQB + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.FirstName.GetValue())) + "\",";

                }
                if (mProjRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:LastName for user:" + userId + ":" + mProjRet.LastName.GetValue() );


                    _ActiveOnQB = _ActiveOnQB + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.LastName.GetValue())) + "\",";

                }
                if (mProjRet.Sublevel != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"SubLevel\":\"" + mProjRet.Sublevel.GetValue() + "\",";
                }
                if (mProjRet.CompanyName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Customer:CompanyName for user:" + userId + ":" + mProjRet.CompanyName.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"CompanyName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.CompanyName.GetValue())) + "\",";
                }
                if (mProjRet.ListID != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBListID\":\"" + WebUtility.HtmlEncode(mProjRet.ListID.GetValue()) + "\",";
                }
                if (mProjRet.EditSequence != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mProjRet.EditSequence.GetValue()) + "\",";
                }
                if (mProjRet.AccountNumber != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mProjRet.AccountNumber.GetValue()) + "\",";
                }
                if (mProjRet.FullName != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.FullName.GetValue())) + "\",";
                }
                if (mProjRet.JobStartDate != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"BeginDate\":\"" + mProjRet.JobStartDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mProjRet.JobDesc != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Description\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.JobDesc.GetValue())) + "\",";
                }
                if (mProjRet.MiddleName != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.MiddleName.GetValue())) + "\",";
                }
                if (mProjRet.ParentRef != null)
                {
                    if (mProjRet.ParentRef.ListID != null)
                    {
                        _ActiveOnQB = _ActiveOnQB + "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mProjRet.ParentRef.ListID.GetValue()) + "\",";
                    }
                }
                if (mProjRet.BillAddress != null)
                {
                    if (mProjRet.BillAddress.Addr1 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillAddress1\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr1.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr2 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillAddress2\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr2.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr3 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillAddress3\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr3.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Addr4 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillAddress4\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Addr4.GetValue())) + "\",";
                    if (mProjRet.BillAddress.City != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillCity\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.City.GetValue())) + "\",";
                    if (mProjRet.BillAddress.State != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillState\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.State.GetValue())) + "\",";
                    if (mProjRet.BillAddress.Country != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillCountry\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.Country.GetValue())) + "\",";
                    if (mProjRet.BillAddress.PostalCode != null)
                        _ActiveOnQB = _ActiveOnQB + "\"BillZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.BillAddress.PostalCode.GetValue())) + "\",";
                }
                if (mProjRet.ShipAddress != null)
                {
                    if (mProjRet.ShipAddress.Addr1 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipAddress1\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr1.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr2 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipAddress2\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr2.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr3 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipAddress3\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr3.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Addr4 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipAddress4\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Addr4.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.City != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipCity\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.City.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.State != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipState\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.State.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.Country != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipCountry\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.Country.GetValue())) + "\",";
                    if (mProjRet.ShipAddress.PostalCode != null)
                        _ActiveOnQB = _ActiveOnQB + "\"ShipZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.ShipAddress.PostalCode.GetValue())) + "\",";
                }

                if (mProjRet.Phone != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Phone\":\"" + WebUtility.HtmlEncode(mProjRet.Phone.GetValue()) + "\",";
                }
                if (mProjRet.AltPhone != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"AltPhone\":\"" + WebUtility.HtmlEncode(mProjRet.AltPhone.GetValue()) + "\",";
                }
                if (mProjRet.Fax != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Fax\":\"" + WebUtility.HtmlEncode(mProjRet.Fax.GetValue()) + "\",";
                }
                if (mProjRet.Email != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Email\":\"" + JsonText(WebUtility.HtmlEncode(mProjRet.Email.GetValue())) + "\",";
                }
                if (JalveDor.Data.Global.InvoiceUser)
                {
                    if (mProjRet.TermsRef != null)
                    {
                        _ActiveOnQB = _ActiveOnQB + "\"PaymentTermsID\":\"" + mProjRet.TermsRef.ListID.GetValue() + "\",";
                    }

                }

                _ActiveOnQB = _ActiveOnQB + "\"userId\":\"" + userId + "\",";
            
                _ActiveOnQB = _ActiveOnQB + "\"BringProjectOpen\":\"" + objHome["BringNewProjectsAsClosed"] + "\",";

                _ActiveOnQB = _ActiveOnQB.Substring(0, (_ActiveOnQB.Length - 1)) + "}";

                return updateData(JalveDor.Data.APIUrl.addCust, _ActiveOnQB);

            }

            catch (Exception ex)
            {
                logExceptions(ex, "projects");
                return "0";

            }

        }


        private String SendOtherNameToEZ(Interop.QBFC13.IOtherNameRet mEmpRet)
        {
            try
            {
                String _ActiveOnQB = "{";
                if (mEmpRet.TimeModified != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBModifiedDate\":\"" + mEmpRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.IsActive != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Status\":\"" + mEmpRet.IsActive.GetValue() + "\",";
                }

                if (mEmpRet.Salutation != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Salutation.GetValue())) + "\",";
                }
                if (mEmpRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:First name for user:" + userId + ":" + mEmpRet.FirstName.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.FirstName.GetValue())) + "\",";

                }
                
                if (mEmpRet.MiddleName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:Middle name for user:" + userId + ":" + mEmpRet.MiddleName.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.MiddleName.GetValue())) + "\",";
                }
                if (mEmpRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:LastName for user:" + userId + ":" + mEmpRet.LastName.GetValue());


                    _ActiveOnQB = _ActiveOnQB + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.LastName.GetValue())) + "\",";

                }
              
                if (mEmpRet.Name != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "OtherName:FullName for user:" + userId + ":" + mEmpRet.Name.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Name.GetValue())) + "\",";
                }
               
                if (mEmpRet.Email != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"EmailAddress\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Email.GetValue())) + "\",";
                }
               
                if (mEmpRet.ListID != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBListID\":\"" + WebUtility.HtmlEncode(mEmpRet.ListID.GetValue()) + "\",";
                }
                if (mEmpRet.EditSequence != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mEmpRet.EditSequence.GetValue()) + "\",";
                }
                if (mEmpRet.AccountNumber != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mEmpRet.AccountNumber.GetValue()) + "\",";
                }
                if (mEmpRet.OtherNameAddress != null)
                {
                    if (mEmpRet.OtherNameAddress.Addr1 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine1\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr1.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr2 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine2\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr2.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr3 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine3\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr3.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Addr4 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine4\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Addr4.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.City != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeCity\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.City.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.State != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeState\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.State.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.PostalCode != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.PostalCode.GetValue())) + "\",";
                    if (mEmpRet.OtherNameAddress.Country != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeCountry\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.OtherNameAddress.Country.GetValue())) + "\",";
                    
                }

                if (mEmpRet.Phone != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"HomePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Phone.GetValue()) + "\",";
                }

                _ActiveOnQB = _ActiveOnQB + "\"userId\":\"" + userId + "\",";
                _ActiveOnQB = _ActiveOnQB + "\"OtherFlag1\":\"" + 
                    1 + "\",";
                _ActiveOnQB = _ActiveOnQB.Substring(0, (_ActiveOnQB.Length - 1)) + "}";

                return updateData(JalveDor.Data.APIUrl.addEmp, _ActiveOnQB);

            }
            catch (Exception ex)
            {
                logExceptions(ex, "employees");
                return "0";
            }

        }

        private String SendEmployeeToEZ(Interop.QBFC13.IEmployeeRet mEmpRet)
        {
            try
            {
                String _ActiveOnQB = "{";
                if (mEmpRet.TimeModified != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBModifiedDate\":\"" + mEmpRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.IsActive != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Status\":\"" + mEmpRet.IsActive.GetValue() + "\",";
                }

                if (mEmpRet.Salutation != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Salutation.GetValue())) + "\",";
                }
                if (mEmpRet.FirstName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:First name for user:" + userId + ":" + mEmpRet.FirstName.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.FirstName.GetValue())) + "\",";
                }
                if (mEmpRet.MiddleName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Middle for user:" + userId + ":" + mEmpRet.MiddleName.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.MiddleName.GetValue())) + "\",";
                }
                if (mEmpRet.LastName != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Last Name  for user:" + userId + ":" + mEmpRet.LastName.GetValue());


                    _ActiveOnQB = _ActiveOnQB + "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.LastName.GetValue())) + "\",";

                }
                if (mEmpRet.Name != null)
                {
                    if (log)
                        updateData(JalveDor.Data.APIUrl.logErrorFile, "Employee:Full name for user:" + userId + ":" + mEmpRet.Name.GetValue());

                    _ActiveOnQB = _ActiveOnQB + "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Name.GetValue())) + "\",";
                }
                if (mEmpRet.EmployeeType != null)
                {

                    String _type = mEmpRet.EmployeeType.GetValue().ToString().ToLower();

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

                    if (!string.IsNullOrEmpty(_type))
                        _ActiveOnQB = _ActiveOnQB + "\"Type\":\"" + _type.Replace(@"\", @"\\") + "\",";
                }
                if (mEmpRet.Email != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"EmailAddress\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.Email.GetValue())) + "\",";
                }
                if (mEmpRet.ReleasedDate != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"TerminationDate\":\"" + mEmpRet.ReleasedDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.HiredDate != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"HireDate\":\"" + mEmpRet.HiredDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mEmpRet.ListID != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBListID\":\"" + WebUtility.HtmlEncode(mEmpRet.ListID.GetValue()) + "\",";
                }
                if (mEmpRet.EditSequence != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mEmpRet.EditSequence.GetValue()) + "\",";
                }
                if (mEmpRet.PrintAs != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"PrintAs\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.PrintAs.GetValue())) + "\",";
                }
                if (mEmpRet.AccountNumber != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mEmpRet.AccountNumber.GetValue()) + "\",";
                }
                if (mEmpRet.Gender != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Gender\":\"" + mEmpRet.Gender.GetValue() + "\",";
                }
                if (mEmpRet.EmployeeAddress != null)
                {
                    if (mEmpRet.EmployeeAddress.Addr1 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine1\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr1.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr2 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine2\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr2.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr3 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine3\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr3.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Addr4 != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeLine4\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Addr4.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.City != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeCity\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.City.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.State != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeState\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.State.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.PostalCode != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeZipCode\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.PostalCode.GetValue())) + "\",";
                    if (mEmpRet.EmployeeAddress.Country != null)
                        _ActiveOnQB = _ActiveOnQB + "\"HomeCountry\":\"" + JsonText(WebUtility.HtmlEncode(mEmpRet.EmployeeAddress.Country.GetValue())) + "\",";
               
                }

                if (mEmpRet.Phone != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"OfficePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Phone.GetValue()) + "\",";
                }
                if (mEmpRet.AltPhone != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"HomePhone\":\"" + WebUtility.HtmlEncode(mEmpRet.AltPhone.GetValue()) + "\",";
                }
                if (mEmpRet.Mobile != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"CellPhone\":\"" + WebUtility.HtmlEncode(mEmpRet.Mobile.GetValue()) + "\",";
                }
                if (mEmpRet.BirthDate != null)
                {
                    _ActiveOnQB = _ActiveOnQB + "\"Birthday\":\"" + mEmpRet.BirthDate.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                _ActiveOnQB = _ActiveOnQB + "\"userId\":\"" + userId + "\",";
                _ActiveOnQB = _ActiveOnQB.Substring(0, (_ActiveOnQB.Length - 1)) + "}";

                return updateData(JalveDor.Data.APIUrl.addEmp, _ActiveOnQB);

            }
            catch (Exception ex)
            {
                logExceptions(ex, "employees");
                return "0";
            }

        }

    }

}

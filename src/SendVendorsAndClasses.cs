/*
 * Builds JSON payloads from QuickBooks vendor and class records and hands each one to updateData
 * with its own APIUrl endpoint, returning that call's string result. Both methods follow one
 * pattern: open a brace, append a quoted "key":"value", pair for each record property whose object
 * is non-null, always append userId, drop the final comma and close the brace. Text values are
 * HTML-encoded, and name fields are also passed through JsonText. When the log flag is set, some
 * names are first sent to APIUrl.logErrorFile through updateData. Any exception goes to
 * logExceptions and the method returns "0".
 */
using System;
using System.Windows.Forms;
using System.Net;

using Newtonsoft.Json;


using Interop.QBFC13;
using JalveDor.Data;

namespace JalveDor
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// Serialises one vendor record and returns whatever updateData gives back for
        /// APIUrl.addVen, or "0" if any step throws.
        /// </summary>
        private string SendVendorToEZ(Interop.QBFC13.IVendorRet mVendRet)
        {
            try
            {
                string sendJson = "{";
                if (mVendRet.TimeModified != null)
                {
                    // The format is month first, zero-padded, with a four-digit year; in .NET a
                    // slash in a custom format is the current culture's date separator, so the
                    // output can vary with the machine's locale.
                    sendJson += "\"QBModifiedDate\":\"" + mVendRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mVendRet.IsActive != null)
                {
                    // The bool is concatenated as its C# string form, True or False, inside
                    // quotes, so the payload carries it as a JSON string rather than a JSON
                    // boolean.
                    sendJson += "\"Status\":\"" + mVendRet.IsActive.GetValue() + "\",";
                }
                if (mVendRet.Salutation != null)
                {
                    sendJson += "\"Salutation\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.Salutation.GetValue())) + "\",";
                }
                if (mVendRet.FirstName != null)
                {
                    // These log calls run before the field is added and go through the same
                    // updateData method; the backslash doubling applies only to the logged text,
                    // not to the payload value.
                    if (log)
                        updateData(APIUrl.logErrorFile, "Vendor:FirstNaem for user:" + userId + ":" + mVendRet.FirstName.GetValue().Replace(@"\", @"\\"));

                    sendJson += "\"FirstName\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.FirstName.GetValue())) + "\",";

                }
                if (mVendRet.MiddleName != null)
                {
                    if (log)
                        updateData(APIUrl.logErrorFile, "Vendor:MiddleName for user:" + userId + ":" + mVendRet.MiddleName.GetValue().Replace(@"\", @"\\"));

                    sendJson += "\"MI\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.MiddleName.GetValue())) + "\",";
                }
                if (mVendRet.LastName != null)
                {
                    if (log)
                        updateData(APIUrl.logErrorFile, "Vendor:LastName for user:" + userId + ":" + mVendRet.LastName.GetValue().Replace(@"\", @"\\"));

                    sendJson += "\"LastName\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.LastName.GetValue())) + "\",";
                }
                if (mVendRet.CompanyName != null)
                {
                    sendJson += "\"VendorCompanyName\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.CompanyName.GetValue())) + "\",";
                }
                if (mVendRet.Name != null)
                {
                    if (log)
                        updateData(APIUrl.logErrorFile, "Vendor:FullNAmefor user:" + userId + ":" + mVendRet.Name.GetValue().Replace(@"\", @"\\"));
                    
                    sendJson += "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.Name.GetValue())) + "\",";
                }
                if (mVendRet.Contact != null)
                {
                    sendJson += "\"ContactName\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.Contact.GetValue())) + "\",";
                }
                if (mVendRet.NameOnCheck != null)
                {
                    sendJson += "\"NameOnCheck\":\"" + JsonText(WebUtility.HtmlEncode(mVendRet.NameOnCheck.GetValue())) + "\",";
                }
                if (mVendRet.AltPhone != null)
                {
                    // Unlike the name fields above, these identifiers and numbers are HTML-encoded
                    // but not passed through JsonText.
                    sendJson += "\"AltPhoneNo\":\"" + WebUtility.HtmlEncode(mVendRet.AltPhone.GetValue()) + "\",";
                }
                if (mVendRet.ListID != null)
                {
                    sendJson += "\"QBListID\":\"" + WebUtility.HtmlEncode(mVendRet.ListID.GetValue()) + "\",";
                }
                if (mVendRet.EditSequence != null)
                {
                    sendJson += "\"EditSequence\":\"" + WebUtility.HtmlEncode(mVendRet.EditSequence.GetValue()) + "\",";
                }


                if (mVendRet.AccountNumber != null)
                {
                    sendJson += "\"AccountNumber\":\"" + WebUtility.HtmlEncode(mVendRet.AccountNumber.GetValue()) + "\",";
                }
                // userId is always appended last with a trailing comma, so the object is never
                // empty and the next line always has a comma to strip.
                sendJson += "\"userId\":\"" + userId + "\",";
                // Removes the single trailing comma, e.g. {"Status":"True","userId":"7", becomes
                // {"Status":"True","userId":"7" before the closing brace is added.
                sendJson = sendJson.Substring(0, sendJson.Length - 1);
                sendJson += "}";
                return updateData(APIUrl.addVen, sendJson);
            }
            catch (Exception ex)
            {
                // The "vendors" tag marks the source in logExceptions; callers receive "0" instead
                // of the exception.
                logExceptions(ex, "vendors");
                return "0";
            }
        }

        /// <summary>
        /// Same pattern as SendVendorToEZ, but for class records sent to APIUrl.addClass; some key
        /// names differ, e.g. QBEditSequence here versus EditSequence for vendors.
        /// </summary>
        private string SendClassToEZ(Interop.QBFC13.IClassRet mClsRet)
        {
            try
            {
                string sendJson = "{";
                if (mClsRet.TimeModified != null)
                {
                    sendJson += "\"QBModifiedDate\":\"" + mClsRet.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mClsRet.IsActive != null)
                {
                    sendJson += "\"Status\":\"" + mClsRet.IsActive.GetValue() + "\",";
                }
                if (mClsRet.FullName != null)
                {
                    if (log)
                        updateData(APIUrl.logErrorFile, "Classes:fullname for user:" + userId + ":" + mClsRet.FullName.GetValue().Replace(@"\", @"\\"));
                        
                    sendJson += "\"FullName\":\"" + JsonText(WebUtility.HtmlEncode(mClsRet.FullName.GetValue())) + "\",";
                }
                if (mClsRet.Name != null)
                {
                    if (log)
                        updateData(APIUrl.logErrorFile, "Classes:className for user:" + userId + ":" + mClsRet.Name.GetValue().Replace(@"\", @"\\"));
                        
                    sendJson += "\"ClassName\":\"" + JsonText(WebUtility.HtmlEncode(mClsRet.Name.GetValue())) + "\",";
                }
                if (mClsRet.Sublevel != null)
                {
                    // Sublevel is written through string concatenation inside quotes, so the
                    // receiving side gets it as text rather than a JSON number.
                    sendJson += "\"SubLevel\":\"" + mClsRet.Sublevel.GetValue() + "\",";
                }
                if (mClsRet.ListID != null)
                {
                    sendJson += "\"QBListID\":\"" + WebUtility.HtmlEncode(mClsRet.ListID.GetValue()) + "\",";
                }
                if (mClsRet.EditSequence != null)
                {
                    sendJson += "\"QBEditSequence\":\"" + WebUtility.HtmlEncode(mClsRet.EditSequence.GetValue()) + "\",";
                }
                if (mClsRet.ParentRef != null)
                {
                    // Only the parent's ListID is sent, linking this class to its parent record by
                    // identifier rather than by name.
                    sendJson += "\"ParentRefId\":\"" + WebUtility.HtmlEncode(mClsRet.ParentRef.ListID.GetValue()) + "\",";
                }
                sendJson += "\"userId\":\"" + userId + "\",";
                sendJson = sendJson.Substring(0, sendJson.Length - 1);
                sendJson += "}";
                return updateData(APIUrl.addClass, sendJson);
            }
            catch (Exception ex)
            {
                // Logged under "classes"; the "0" result matches the vendor method's failure
                // value, so callers can treat both the same way.
                logExceptions(ex, "classes");
                return "0";
            }
        }

	}
}

/*
 * Turns one payment-terms record, either standard or date-driven, into a JSON object string and
 * posts it to the payment-terms endpoint through updateData, returning that call's result. Fields
 * are appended only when present, each followed by a comma, and the closing step trims the last
 * comma. Any exception is logged under "paymentterms" and reported to the caller as "0".
 */
using Interop.QBFC13;

using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using JalveDor.Data;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace JalveDor
{
    public partial class Form1 : Form
    {
        private string SendPaymentTermsToEZ(IORTermsRet mPmtRet)
        {
            try
            {
                string jsondata = "{";
                // Declared dynamic so both record kinds can be read through the same member names,
                // resolved at run time; if both record kinds are null, the first member access
                // throws and the catch returns "0".
                dynamic mp;
                string mptype = "";

                if (mPmtRet.StandardTermsRet != null)
                {
                    mp = mPmtRet.StandardTermsRet;
                    mptype = "Standard";
                }
                else
                {
                    mp = mPmtRet.DateDrivenTermsRet;
                    mptype = "DateDriven";
                }
                if (mp.TimeModified != null)
                {
                    // In this custom format the slash is replaced by the current culture's date
                    // separator.
                    jsondata = jsondata + "\"QBModifiedDate\":\"" + mp.TimeModified.GetValue().ToString("MM/dd/yyyy") + "\",";
                }
                if (mp.IsActive != null)
                {
                    // A boolean is concatenated as "True" or "False".
                    jsondata = jsondata + "\"Status\":\"" + mp.IsActive.GetValue() + "\",";
                }
                if (mp.Name != null)
                {
                    // Only the name passes through JsonText; the other values are concatenated
                    // unchanged.
                    jsondata = jsondata + "\"Description\":\"" + JsonText(mp.Name.GetValue()) + "\",";
                }
                if (mptype == "Standard")
                {
                    if (mp.StdDiscountDays != null)
                    {
                        jsondata = jsondata + "\"DiscountDays\":\"" + mp.StdDiscountDays.GetValue() + "\",";
                    }
                }
                else
                {
                    if (mp.DiscountDayOfMonth != null)
                    {
                        // Date-driven terms send a day of the month under the same DiscountDays
                        // key that standard terms use for a count of days.
                        jsondata = jsondata + "\"DiscountDays\":\"" + mp.DiscountDayOfMonth.GetValue() + "\",";
                    }
                }

                if (mptype == "Standard")
                {
                    if (mp.StdDueDays != null)
                    {
                        jsondata = jsondata + "\"NetDueDays\":\"" + mp.StdDueDays.GetValue() + "\",";
                    }
                }
                else
                {
                    if (mp.DayOfMonthDue != null)
                    {
                        jsondata = jsondata + "\"NetDueDays\":\"" + mp.DayOfMonthDue.GetValue() + "\",";
                    }
                }

                if (mp.DiscountPct != null)
                {
                    jsondata = jsondata + "\"TermsDiscount\":\"" + mp.DiscountPct.GetValue() + "\",";
                }

                if (mp.EditSequence != null)
                {
                    jsondata = jsondata + "\"QBEditSequence\":\"" + mp.EditSequence.GetValue() + "\",";
                }

                if (mp.ListID != null)
                {
                    jsondata = jsondata + "\"QBListID\":\"" + mp.ListID.GetValue() + "\",";
                }

                jsondata = jsondata + "\"userId\":\"" + userId + "\",";
                // userId is always appended with a trailing comma, so there is always one to
                // remove here.
                jsondata = jsondata.Substring(0, jsondata.Length - 1) + "}";

                return updateData(APIUrl.addpaymentterms, jsondata);
            }
            catch (Exception ex)
            {
                logExceptions(ex, "paymentterms");
                return "0";
            }
        }
    }
}

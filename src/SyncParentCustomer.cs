/*
 * Looks up a QuickBooks customer by exact name, first among active customers and then among
 * inactive ones, and passes the first match to SendCustomerToEZ. A positive id returned from that
 * call is recorded in the shared projId collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Interop.QBFC13;
namespace JalveDor {
    public partial class Form1 : System.Windows.Forms.Form {
        #region sync_parent_customer_quickbooks_ez

        private void syncParentCustomer(string name) {
            IMsgSetRequest requestSet = getLatestMsgSetRequest(this.sessionManager);
            requestSet.Attributes.OnError = ENRqOnError.roeContinue;
            ICustomerQuery customerListQuery = requestSet.AppendCustomerQueryRq();
            // Setting both ends of the range to the same name limits the query to that exact name.
            customerListQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
            customerListQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);
            IMsgSetResponse rspsCustomer = this.sessionManager.DoRequests(requestSet);
            IResponse customerResponse = rspsCustomer.ResponseList.GetAt(0);
            if(customerResponse.StatusCode != 0) {
                // A nonzero status, such as no match, triggers a retry that switches the same
                // appended query to inactive-only and resends the whole request set.
                customerListQuery.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                customerListQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
                customerListQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);
                rspsCustomer = this.sessionManager.DoRequests(requestSet);
                customerResponse = rspsCustomer.ResponseList.GetAt(0);

            }
            if(customerResponse.StatusCode == 0) {
                ICustomerRetList retCustomerlist = (ICustomerRetList)customerResponse.Detail;
                // Only the first returned customer is sent on.
                ICustomerRet cusList = retCustomerlist.GetAt(0);
                string resId = SendCustomerToEZ(cusList);
                // A null, zero or negative id is skipped, and a non-numeric id makes
                // Convert.ToInt32 throw.
                if(Convert.ToInt32(resId) > 0) {
                    projId.Add(Convert.ToInt32(resId));
                }

            }
        }
        #endregion
    }
}

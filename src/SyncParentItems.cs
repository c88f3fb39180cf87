/*
 * Looks up a parent item by exact name through QBFC and hands it to the EZ sync, with one method
 * for service items and one for non-inventory items. Each method builds a single query, sends it
 * through the shared sessionManager, and retries once with an inactive-only filter if the first
 * reply fails. It then passes the first returned record to its send method and records any
 * positive task id in the shared taskIds list.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Security.Principal;
using System.Deployment.Internal;
using Interop.QBFC13;
using System.Resources;


namespace JalveDor
{
    public partial class Form1 : Form
    {
        #region UpdateParentItems

        /// <summary>
        /// Syncs the service item whose name equals name exactly; if neither the first query nor
        /// the inactive-only retry succeeds, nothing is sent and taskIds is unchanged.
        /// </summary>
        private void syncParentServiceItem(string name)
        {
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            // Asks QBFC to keep processing the message set when a request errors, so the reply
            // still carries a status code to check.
            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

            IItemServiceQuery itemServiceQuery = requestMsgSet.AppendItemServiceQueryRq();
            // Setting FromName and ToName to the same value narrows the range filter to that one
            // name.
            itemServiceQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
            itemServiceQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);

            IResponse response = responseMsgSet.ResponseList.GetAt(0);

            // The first query sets no ActiveStatus; on a nonzero status the same appended query is
            // changed and resent.
            if (response.StatusCode != 0)
            {
                // The retry searches only inactive items, so an inactive parent can still be
                // found.
                itemServiceQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                itemServiceQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
                itemServiceQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

                // The request set still holds the original query object, now with the extra
                // filter, so no new request is appended.
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);

                response = responseMsgSet.ResponseList.GetAt(0);
            }

            if (response.StatusCode == 0)
            {
                // Only the first record in the list is used.
                IItemServiceRetList itemServiceRetList = (response.Detail as IItemServiceRetList);
                IItemServiceRet itemServiceRet = itemServiceRetList.GetAt(0);

                // Convert.ToInt32 turns a null status into 0, which is skipped, and throws
                // FormatException on non-numeric text.
                String status = SendItemToEZ(itemServiceRet, 1);
                if (Convert.ToInt32(status) > 0)
                {
                    taskIds.Add(Convert.ToInt32(status));
                }
            }
        }

        /// <summary>
        /// Non-inventory counterpart of syncParentServiceItem, using the same two-step lookup.
        /// </summary>
        private void syncParentNonItem(string name)
        {
            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);
            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

            IItemNonInventoryQuery itemNonInventoryQuery = requestMsgSet.AppendItemNonInventoryQueryRq();
            itemNonInventoryQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
            itemNonInventoryQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);

            IResponse response = responseMsgSet.ResponseList.GetAt(0);

            if (response.StatusCode != 0)
            {
                itemNonInventoryQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                itemNonInventoryQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
                itemNonInventoryQuery.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

                responseMsgSet = sessionManager.DoRequests(requestMsgSet);

                response = responseMsgSet.ResponseList.GetAt(0);
            }

            if (response.StatusCode == 0)
            {
                IItemNonInventoryRetList itemNonInventoryRetList = (response.Detail as IItemNonInventoryRetList);
                IItemNonInventoryRet itemNonInventoryRet = itemNonInventoryRetList.GetAt(0);

                // Sends the record with type argument 3, where the service path passes 1.
                String status = SendNonItemToEZ(itemNonInventoryRet, 3);
                if (Convert.ToInt32(status) > 0)
                {
                    taskIds.Add(Convert.ToInt32(status));
                }
            }
        }
        #endregion


    }
}

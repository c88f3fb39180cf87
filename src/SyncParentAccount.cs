/*
 * Looks up one account by exact name through the QuickBooks session, retrying among inactive
 * accounts when the first query returns a nonzero status, and passes the first match to
 * SendAccountToEZ. Positive ids it returns are added to the form's shared accIds list.
 */
using System;
using System.Windows.Forms;
using Interop.QBFC13;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace JalveDor
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
        private void syncParentAccount(string name)
        {

            IMsgSetRequest requestMsgSet = getLatestMsgSetRequest(sessionManager);

            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

            IAccountQuery accountQueryRq = requestMsgSet.AppendAccountQueryRq();
            // From and To hold the same name, so the range matches only that exact name.
            accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
            accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);

            IMsgSetResponse responseMsgSet = sessionManager.DoRequests(requestMsgSet);

            IResponse response = responseMsgSet.ResponseList.GetAt(0);
            if (response.StatusCode != 0)
            {
                // Any nonzero status triggers one retry of the same request, now limited to
                // inactive accounts.
                accountQueryRq.ORAccountListQuery.AccountListFilter.ActiveStatus.SetValue(ENActiveStatus.asInactiveOnly);
                accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(name);
                accountQueryRq.ORAccountListQuery.AccountListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(name);
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
            }

            if (response.StatusCode == 0)
            {
                IAccountRetList accounts = response.Detail as IAccountRetList;

                IAccountRet account = accounts.GetAt(0);
                
                string id = SendAccountToEZ(account);

                // Only ids above zero are kept, so a returned "0" adds nothing to accIds.
                if (Convert.ToInt32(id) > 0)
                {
                    accIds.Add(Convert.ToInt32(id));
                }
            }
            
        }
	}
}

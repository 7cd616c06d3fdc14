/*
 * Looks up a stored account and gets access tokens for it through the Security class.
 * GetAccessToken loads the account with GetAccount. If the account does not save its password, it
 * fills the password in from AccontEntityGlobalProvider.Password_Temporary_Cache. It then returns
 * the token cached under the login name, or requests a new one with the account's credentials.
 * CheckAuth requests a token for the given credentials and reports only success or failure.
 * GetAuthUrl and CompleteAuthorization cover the browser flow, in which an authorization code is
 * exchanged for a token.
 */
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public static class AccessTokenManager
    {
        private static readonly object objLock = new object();
        private const int ERROR_RANGE = 300;
        public const string AUTH_TOKEN_QUERY_KEY = "code";
        // The success page sits on the host of the configured sign-in address.
        public static readonly string AUTH_SUCCEED_URL = new Uri(UrlResource.AuthBaseUrl).Authority + "/page/oauth2_succeed";
        
        #region Storage
        private static Dictionary<int, AccessTokenInfo> accountTokens;

        #endregion Storage

        #region Public method
        public static Account GetAccount(int accountKey)
        {
            // Asks for the one account with this key, at most one row, with every field in
            // FieldMetadata.Account_FieldInfos and no total count.
            IEntityDistributeQuery edQuery = new EntityDistributeQuery()
            {
                GetTotalCount=false,
                EntityKeys=new List<int> { accountKey },
                PageInfo=new PageInfo{
                    Start=0,
                    Count=1
                },
                ReturnFieldNames= new List<string>(FieldMetadata.Account_FieldInfos.Select(p=>p.FieldName)),
                SourceType = EntityType.Account,
                TargetType = EntityType.Account,
                WithRelativeEntityName=false
            };
            IEntityQueryProvider sqliteProvider = new EntityQueryProvider();
            // The query runs synchronously and cannot be cancelled, because it is given a default
            // token.
            var distributeSet = sqliteProvider.Query(edQuery, default(CancellationToken)) as IDistributeResultSet;
            // A key with no stored account is reported as InvalidOperationException, not as a null
            // account.
            if (distributeSet.Entries.Count == 0)
            {
                throw new InvalidOperationException(string.Format("Account Key {0} not exists", accountKey));
            }
            var took = distributeSet.Entries[0].Entity as Account;
            return took;
        }
        /// <summary>
        /// 取得account的信息
        /// 如果account已经有信息，则返回缓存里的token
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static AccessTokenInfo GetAccessToken(int accountKey,CancellationToken token)
        {
            var account = GetAccount(accountKey);
            // Without a saved password, the account's password must already be in the temporary
            // cache. If it is not, PasswordNotFoundException is thrown before any token is
            // requested.
            if (!account.IsSavePassword)
            {
                if (AccontEntityGlobalProvider.Password_Temporary_Cache.ContainsKey(accountKey))
                {
                    account.Password = AccontEntityGlobalProvider.Password_Temporary_Cache[accountKey];
                }
                else
                {
                    throw new PasswordNotFoundException();
                }
            }
            // A token already cached under the login name is returned; on a cache miss a new one
            // is requested with the account's credentials.
            if (Security.HasCachedAccessToken(account.LoginName))
            {
                return Security.AccessTokenInfosCache[account.LoginName];
            }
            return Security.GetAccessToken("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", account.LoginName, account.Password, token);
        }

        public static bool CheckAuth(string accountName,string password,CancellationToken token)
        {
            // Wraps the credentials in a new Account that is never looked up in storage.
            return CheckAuth(new Account{
                LoginName=accountName,
                Password=password
            },token);
        }

        public static bool CheckAuth(Account account, CancellationToken token)
        {
            // A token is requested on every call, and the cache is not checked first.
            // AuthorizationException and a null token both give false; any other exception
            // propagates to the caller.
            try
            {
                var tokenInfo = Security.GetAccessToken("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", account.LoginName, account.Password, token);
                return tokenInfo != null;
            }
            catch (AuthorizationException)
            {
                return false;
            }
            
        }

        public static string GetAuthUrl()
        {
            var url = Security.GetAuthorizationUrl("YOUR_CLIENT_ID");
            return url;
        }

        public static void CompleteAuthorization(string authCode, CancellationToken token)
        {
            // The code is exchanged with an empty login name and password, since the authorization
            // code takes their place.
            AccessTokenInfo info = Security.ContinueAccessToken("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", string.Empty, string.Empty, token, authCode);
        }
        #endregion Public method
    }
}

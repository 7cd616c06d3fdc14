/*
 * Keeps account-wide data in one place: passwords typed during this run, which live in the
 * dictionary shared with AccountPassword, and writes of the quota and password fields to the local
 * SQLite store. Each write builds a partial Account that holds only the key and the values to
 * change, and it passes the matching field names so that Edit updates only those columns. Each
 * save opens its own connection and transaction.
 */
using System.Collections.Generic;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// 账户的全局信息：本次运行中输入的密码、保存的密码和服务端剩余配额
    /// </summary>
    public class AccontEntityGlobalProvider
    {
        /// <summary>
        /// Passwords typed in this run for accounts that do not save theirs, by account key; the
        /// same dictionary the UI fills (AccountPassword.Passwords).
        /// </summary>
        public static Dictionary<int, string> Password_Temporary_Cache
        {
            get { return AccountPassword.Passwords; }
        }

        /// <summary>
        /// 缓存本次运行使用的密码
        /// </summary>
        public static void CachePassword(int accountKey, string password)
        {
            // The indexer replaces any password already cached for the same account key.
            Password_Temporary_Cache[accountKey] = password;
        }

        /// <summary>
        /// 保存账户剩余配额（Account.QuotaRemained）
        /// </summary>
        public static void SaveRemainedQuota(int accountKey, long remainedQuota)
        {
            // Uses CancellationToken.None, so this save cannot be cancelled.
            Save(new Account { Key = accountKey, QuotaRemained = remainedQuota }, CancellationToken.None, FieldMetadata.FIELDNAME_ACCOUNT_QUOTAREMAINED);
        }

        /// <summary>
        /// 保存或清除账户密码
        /// </summary>
        public void SetPassword(int accountKey, bool isSavePassword, CancellationToken cancelToken, string password)
        {
            // Both IsSavePassword and Password are written together, so clearing the saved
            // password means passing isSavePassword false with the new password value in the same
            // call.
            Save(new Account { Key = accountKey, IsSavePassword = isSavePassword, Password = password }, cancelToken, FieldMetadata.FIELDNAME_ACCOUNT_ISSAVEPASSWORD, FieldMetadata.FIELDNAME_ACCOUNT_PASSWORD);
        }

        /// <summary>
        /// 所有本地账户
        /// </summary>
        public List<Account> GetAllAccount()
        {
            return new AccountDataAccess().GetAllAccount();
        }

        /// <summary>
        /// Commit runs only after Edit returns, so if Edit throws, the transaction is disposed
        /// without being committed and neither field is written.
        /// </summary>
        private static void Save(Account account, CancellationToken cancelToken, params string[] fieldNames)
        {
            using (var conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    DataAccessFactory.GetEntityDataAccess(EntityType.Account).Edit(new List<IEntity> { account }, fieldNames, cancelToken, tran);
                    tran.Commit();
                }
            }
        }
    }
}

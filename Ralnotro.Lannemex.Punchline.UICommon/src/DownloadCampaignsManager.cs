/*
 * Downloads the latest campaigns of one account on the base manager's worker and returns them as a
 * list of entities through DownloadCompleted.
 */
using System.Collections.Generic;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DownloadCampaignsManager : BaseDownloadEntityBaseManager
    {
        private int _accountKey;
        public void DownloadCampaigns(int accountKey)
        {
            // Kept in a field because DoDownload runs later on the worker and reads it there.
            _accountKey = accountKey;
            AsyncWorker.Run();

        }

        protected override List<EntityBase> DoDownload()
        {
            List<Campaign> campaigns;
            if (IsSavePassword)
            {
                // Both calls receive CancellationToken.None rather than the worker's token.
                campaigns = EntityDownloadCenter.GetLastetCampaigns(_accountKey, CancellationToken.None);
            }
            else
            {
                campaigns = EntityDownloadCenter.GetLastetCampaigns(_accountKey, AccountPassword.Passwords[_accountKey], CancellationToken.None);
            }

            // Copied into a new List<EntityBase> because the base result type is that list, not
            // List<Campaign>.
            return new List<EntityBase>(campaigns);
        }
        
    }
}

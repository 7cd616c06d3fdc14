using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Diagnostics;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
#if DEBUG
    public 
#else
    internal
#endif
    static class EntityDownloaderFactory
    {
        [DebuggerStepThrough]
        public static IEntityDownloader Get(EntityType entityType, DownloadMode mode = DownloadMode.Http,string fileName =null)
        {
            switch (mode)
            {
                case  DownloadMode.Http:
                    switch(entityType)
                    {
                        case EntityType.Campaign:
                            return new CampaignDownloader();
                        case EntityType.AdGroup:
                            return new AdGroupDownloader();
                        case EntityType.Keyword:
                            return new KeywordDownloader();
                        case EntityType.Ad:
                            return new AdDownloader();
                        case EntityType.Account:
                            return new AccountDownloader();
                        default:
                            throw new ArgumentException(string.Format("{0} is not support download",entityType));
                    }
                case DownloadMode.File:
                    switch (entityType)
                    {
                        case EntityType.Campaign:
                            return new CampaignFileDownloader(fileName);
                        case EntityType.AdGroup:
                            return new AdGroupFileDownloader(fileName);
                        case EntityType.Keyword:
                            return new KeywordFileDownloader(fileName);
                        case EntityType.Ad:
                            return new AdFileDownloader(fileName);
                        case EntityType.Account:
                            return new AccountFileDownloader(fileName);
                        default:
                            throw new ArgumentException(string.Format("{0} is not support download", entityType));
                    }
                case DownloadMode.Recent:
                default:
                    throw new NotImplementedException();
            }
        }
    }
}

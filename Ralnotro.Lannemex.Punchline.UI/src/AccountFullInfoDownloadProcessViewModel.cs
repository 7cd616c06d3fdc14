/*
 * Starts an account-structure download for one account through one of three download managers: one
 * for the whole account, one for chosen existing campaigns by local key, and one for the newest
 * campaigns by server ID. Each download method builds a manager and stores it in the shared
 * DownloadManager property. It then forwards the manager's progress, cancel and completion events
 * to base-class handlers, fills a query from the account held by AccountRangeSelectorViewModel,
 * and starts the download. BeforeClose uses the same stored manager to cancel a download that is
 * still running.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
	/// <summary>
	/// The ViewModel of [Account struct Full download process] View
	/// </summary>
	public class AccountFullInfoDownloadProcessViewModel : AccountInfoDownloadProcessViewModel
	{
		#region Overrides of AccountInfoDownloadProcessViewModel

		/// <summary>
		/// Tags this process as an account-structure download; the recent-change variant returns
		/// RecentChange instead.
		/// </summary>
		protected override AccountInfoDownloadType DownloadType
		{
			get { return AccountInfoDownloadType.AccountStructure; }
		}

		protected override void DownloadFullAccount(EntitySynchronization.DownloadOption downloadOption)
		{
			DownloadAllManager manager = new DownloadAllManager();
			// Each instance expects to run only one download, so the manager is stored once. In a
			// debug build, a second call fails this assertion instead of silently replacing the
			// manager that BeforeClose would cancel.
			Debug.Assert(null == DownloadManager);
			DownloadManager = manager;

			// Handlers are attached before Download is called so that events raised while the
			// download starts are not missed.
			manager.Downloading += (sender, e) =>
			{
				OnDownloadProcessing(e);
			};

			manager.OperationCanceled += (sender, e) => OnDownloadCanceled();
			manager.DownloadCompleted += (sender, e) =>
			{
				OnDownloadCompleted(e);
			};

			DownloadAllQuery downloadAllQuery = new DownloadAllQuery();
			downloadAllQuery.AccountKey = this.AccountRangeSelectorViewModel.AccountObject.Key;
			downloadAllQuery.Option = downloadOption;
			manager.IsSavePassword = this.AccountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;
			manager.Download(downloadAllQuery);
		}

		protected override void DownloadFromExsitingCampaigns(List<CampaignObject> selectedCampaigns, EntitySynchronization.DownloadOption downloadOption)
		{
			CommonDownloadManager manager = new CommonDownloadManager();

            Debug.Assert(null == DownloadManager);
            DownloadManager = manager;

            manager.Downloading += (sender, e) =>
            {
                OnDownloadProcessing(e);
            };

            manager.OperationCanceled += (sender, e) => OnDownloadCanceled();
            manager.DownloadCompleted += (sender, e) =>
            {
                OnDownloadCompleted(e);
            };

            DownloadQuery downloadQuery = new DownloadQuery();
            downloadQuery.AccountKey = AccountRangeSelectorViewModel.AccountObject.Key;
            downloadQuery.EntityType = Entities.EntityType.Campaign;
            // A null selection becomes an empty key list, never a null one. Otherwise each
            // campaign's local int Key is sent in selection order; for example, campaigns with
            // keys 3 and 7 give [3, 7].
            downloadQuery.EntityKeys = null == selectedCampaigns ? new List<int>() : selectedCampaigns.Select(p => p.Key).ToList();
            downloadQuery.Option = downloadOption;

            manager.IsSavePassword = this.AccountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;
            manager.Download(downloadQuery);
		}

		protected override void DownloadFromNewestCampaigns(List<CampaignObject> selectedCampaigns, EntitySynchronization.DownloadOption downloadOption)
		{
            // This path sends each campaign's server-side ID (a long) from its CampaignEntity, not
            // the local Key used by the existing-campaign path.
            List<long> campaignIDs=selectedCampaigns.Select(p => p.CampaignEntity.ID).ToList();									
			 DownloadFromNewestCampaignsManager manager = new DownloadFromNewestCampaignsManager();

			Debug.Assert(null == DownloadManager);
			DownloadManager = manager;

			manager.Downloading += (sender, e) =>
			{
				OnDownloadProcessing(e);
			};

			// Cancel and completion go to the newest-campaign handlers, while progress still
			// shares the common OnDownloadProcessing handler.
			manager.OperationCanceled += (sender, e) => OnDownloadFromNewestCampaignsCanceled();
			manager.DownloadCompleted += (sender, e) =>
			{
				OnDownloadFromNewestCampaignsCompleted(e);
			};

			DownloadFromNewestCampaignsQuery downloadQuery = new DownloadFromNewestCampaignsQuery();
			downloadQuery.AccountKey = this.AccountRangeSelectorViewModel.AccountObject.Key;
			downloadQuery.CampaignIDs = campaignIDs;
			downloadQuery.Option = downloadOption;
			manager.IsSavePassword = this.AccountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;
			manager.Download(downloadQuery);
		}

		protected override void BeforeClose()
		{
			// DownloadManager stays null when no download was started, so closing before any
			// download cancels nothing.
			if (null != DownloadManager)
			{
				DownloadManager.Cancel();
			}
		}

		#endregion
	}
}

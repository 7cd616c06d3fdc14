/*
 * Starts a recent-change download for one account through one of three paths: the whole account,
 * chosen existing campaigns, or the newest campaigns. Each path creates a download manager and
 * stores it in the shared DownloadManager property. It forwards the manager's progress, cancel and
 * completion events to base-class handlers, builds a query from the account held by
 * AccountRangeSelectorViewModel, and starts the download; BeforeClose uses the stored manager to
 * cancel. Both campaign paths send local campaign keys through the common manager and differ only
 * in which cancel and completion handlers they use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
	/// <summary>
	/// 最近账户改动下载ViewModel
	/// </summary>
	public class AccountRecentChangeInfoDownloadProcessViewModel : AccountInfoDownloadProcessViewModel
	{
		#region Overrides of AccountInfoDownloadProcessViewModel

		/// <summary>
		/// Marks this process as a recent-change download; the full variant returns
		/// AccountStructure.
		/// </summary>
		protected override AccountInfoDownloadType DownloadType
		{
			get { return AccountInfoDownloadType.RecentChange; }
		}

		protected override void DownloadFullAccount(EntitySynchronization.DownloadOption downloadOption)
		{
			DownloadAllManager manager = new DownloadAllManager();
			// The assertion keeps the rule of one download per instance, so the manager stored
			// here is the one BeforeClose cancels.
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
			downloadQuery.AccountKey = this.AccountRangeSelectorViewModel.AccountObject.Key;
			downloadQuery.EntityType = Entities.EntityType.Campaign;
			// A null selection yields an empty key list; otherwise the local int keys are sent in
			// selection order.
			downloadQuery.EntityKeys = null == selectedCampaigns ? new List<int>() : selectedCampaigns.Select(p => p.Key).ToList();
			downloadQuery.Option = downloadOption;

			manager.IsSavePassword = this.AccountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;
			manager.Download(downloadQuery);
		}

		protected override void DownloadFromNewestCampaigns(List<CampaignObject> selectedCampaigns, EntitySynchronization.DownloadOption downloadOption)
		{
			CommonDownloadManager manager = new CommonDownloadManager();

			Debug.Assert(null == DownloadManager);
			DownloadManager = manager;

			manager.Downloading += (sender, e) =>
			{
				OnDownloadProcessing(e);
			};

			// Unlike the existing-campaign path, the outcome goes to the newest-campaign handlers,
			// although the query is built the same way from local keys.
			manager.OperationCanceled += (sender, e) => OnDownloadFromNewestCampaignsCanceled();
			manager.DownloadCompleted += (sender, e) =>
			{
				OnDownloadFromNewestCampaignsCompleted(e);
			};

			DownloadQuery downloadQuery = new DownloadQuery();
			downloadQuery.AccountKey = this.AccountRangeSelectorViewModel.AccountObject.Key;
			downloadQuery.EntityType = Entities.EntityType.Campaign;
			downloadQuery.EntityKeys = null == selectedCampaigns ? new List<int>() : selectedCampaigns.Select(p => p.Key).ToList();
			downloadQuery.Option = downloadOption;

			manager.IsSavePassword = this.AccountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;
			manager.Download(downloadQuery);
		}

		protected override void BeforeClose()
		{
			// Nothing is cancelled if no download was started, since DownloadManager is then null.
			if (null != DownloadManager)
			{
				DownloadManager.Cancel();
			}
		}

		#endregion
	}
}

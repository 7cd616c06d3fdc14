/*
 * Coordinates uploading account changes. Construction first warns when the account's last sync is
 * more than 60 seconds old, which may stop the flow, and then, if the flow is still allowed, tries
 * to refresh the access token. The embedded range selector then decides what to upload. Confirming
 * it switches the view to the upload-process state and hands the selection to
 * UploadProcessViewModel, while cancelling the selector or closing the process raises Closed for
 * the host.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
	using Ralnotro.Lannemex.Punchline.DataAccess;
	using Ralnotro.Lannemex.Punchline.EntityQuery;
	using Ralnotro.Lannemex.Punchline.UIControls;
	using System;
	using UICommon;
	public class UploadChangesViewModel : BaseViewModel, IViewSwitchable, ICanRefreshAccessToken
	{
		private readonly AccountRangeSelectorViewModel _accountRangeSelectorViewModel = new AccountRangeSelectorViewModel
		{
			FullAccountOptionName = "上传所有更改",
			CampaignFromExsitingOptionName = "上传选中推广计划的更改",
			CampaignFromNewestListOptionName = "上传选中推广计划的更改"
		};
		private readonly UploadProcessViewModel _uploadProcessViewModel = new UploadProcessViewModel();
		private bool _isContinueUpload;
		private bool _isAccessTokenCached;
		public event EventHandler Canceled;

		public event EventHandler Closed;

		public UploadChangesViewModel(AccountObject accountObject)
		{
			this._isContinueUpload = true;
			this._accountRangeSelectorViewModel.AccountObject = accountObject;
			this._accountRangeSelectorViewModel.IsNewestListAvailable = false;
			this._accountRangeSelectorViewModel.Confirmed += this._accountRangeSelectorViewModel_Confirmed;
			this._accountRangeSelectorViewModel.Canceled += this._accountRangeSelectorViewModel_Canceled;
			this._uploadProcessViewModel.Closed += this._uploadProcessViewModel_Closed;
			this.PreCheck(accountObject);
			// IsContinueUpload starts true, and only PreCheck's close-by-fork handler clears it;
			// once it is cleared, no token refresh is attempted.
			bool isContinueUpload = this.IsContinueUpload;
			if (isContinueUpload)
			{
				AccessTokenUtility.TryRefreshAccessToken(this, accountObject);
			}
		}

		private void PreCheck(AccountObject accountObject)
		{
			TimeSpan timeSpan = DateTime.Now - accountObject.AccountEntity.LastSyncDate;
			// Any gap over 60 seconds prompts; a last sync 90 seconds ago gives 0 days, 0 hours, 1
			// minute, 30 seconds in the message.
			bool isSyncOutdated = timeSpan.TotalSeconds > 60.0;
			if (isSyncOutdated)
			{
				ShowMessageViewWindow showMessageViewWindow = new ShowMessageViewWindow("注意", string.Format("距离上次同步已经过去:{0}天,{1}小时,{2}分钟,{3}秒,是否要在上传前下载账户?", new object[]
				{
					timeSpan.Days,
					timeSpan.Hours,
					timeSpan.Minutes,
					timeSpan.Seconds
				}))
				{
					ConfirmContent = "下载",
					CancelContent = "直接上传"
				};
				// Choosing download runs the global account download command; choosing direct
				// upload has no handler and leaves IsContinueUpload true.
				showMessageViewWindow.Confirm += delegate(object param0, EventArgs param1)
				{
					GlobalFunctions.Instance.DownloadAccountInfoCommand.Execute(null);
				};
				ShowMessageViewWindow messageWindow = showMessageViewWindow;
				messageWindow.CloseByClickFork += delegate(object param0, EventArgs param1)
				{
					// Only closing the prompt with its close button cancels the upload flow.
					this.IsContinueUpload = false;
				};
				messageWindow.ShowDialog();
			}
		}

		public AccountRangeSelectorViewModel AccountRangeSelectorViewModel
		{
			get
			{
				return this._accountRangeSelectorViewModel;
			}
		}

		public UploadProcessViewModel UploadProcessViewModel
		{
			get
			{
				return this._uploadProcessViewModel;
			}
		}

		private void RaisedClosedEvent()
		{
			bool flag = this.Closed != null;
			if (flag)
			{
				this.Closed(this, EventArgs.Empty);
			}
		}

		private void _uploadProcessViewModel_Closed(object sender, EventArgs e)
		{
			this.RaisedClosedEvent();
		}

		private void _accountRangeSelectorViewModel_Canceled(object sender, EventArgs e)
		{
			this.RaisedClosedEvent();
		}

		private void _accountRangeSelectorViewModel_Confirmed(object sender, EventArgs e)
		{
			// The view switches only when ViewSwitcher is the upload-changes switcher type, but
			// Check runs either way.
			bool flag = this.UploadChangesViewSwitcher != null;
			if (flag)
			{
				this.UploadChangesViewSwitcher.GotoUploadProcessVisualState();
			}
			this._uploadProcessViewModel.Check(this.AccountRangeSelectorViewModel);
		}

		public UploadChangesView.UploadChangesViewSwitcher UploadChangesViewSwitcher
		{
			get
			{
				// Returns null when ViewSwitcher is unset or is of another type.
				return this.ViewSwitcher as UploadChangesView.UploadChangesViewSwitcher;
			}
		}

		public IViewSwitcher ViewSwitcher { get; set; }

		public bool IsContinueUpload
		{
			get
			{
				return this._isContinueUpload;
			}
			set
			{
				bool flag = this._isContinueUpload != value;
				if (flag)
				{
					this._isContinueUpload = value;
					base.OnPropertyChanged("IsContinueUpload");
				}
			}
		}

		public bool IsAccessTokenCached
		{
			get
			{
				return this._isAccessTokenCached;
			}
			set
			{
				bool flag = this._isAccessTokenCached != value;
				if (flag)
				{
					this._isAccessTokenCached = value;
					base.OnPropertyChanged("IsAccessTokenCached");
				}
			}
		}
	}
}

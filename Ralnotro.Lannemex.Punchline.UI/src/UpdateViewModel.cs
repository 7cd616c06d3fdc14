/*
 * Backs the update prompt. It holds the AppInfo passed in, fetches the update log text in the
 * background when Run is called, and raises ReadyToShow once the log is set so the owner can open
 * the dialog. The confirm and cancel commands only raise Confirmed or Canceled, and the owner acts
 * on the choice.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
	using Ralnotro.Normezo.Punchline.Feature;
	using Ralnotro.Lannemex.Punchline.Common;
	using Ralnotro.Lannemex.Punchline.UICommon;
	using System;
	using System.ComponentModel;
	using System.Net;
	public class UpdateViewModel : BaseViewModel
	{
		private AppInfo _appInfo;
		private string _updateLog;
		private VisualCommand _cancelCommand;
		private VisualCommand _confirmCommand;
		public AppInfo AppInfo
		{
			get
			{
				return this._appInfo;
			}
			private set
			{
				bool flag = this._appInfo != value;
				if (flag)
				{
					this._appInfo = value;
					base.OnPropertyChanged("AppInfo");
				}
			}
		}

		public string UpdateLog
		{
			get
			{
				return this._updateLog;
			}
			set
			{
				bool flag = this._updateLog != value;
				if (flag)
				{
					this._updateLog = value;
					base.OnPropertyChanged("UpdateLog");
				}
			}
		}

		public VisualCommand ConfirmCommand
		{
			get
			{
				bool flag = this._confirmCommand == null;
				VisualCommand confirmCommand;
				if (flag)
				{
					this._confirmCommand = new VisualCommand(new Action(this.OnConfirm));
				}
				confirmCommand = this._confirmCommand;
				return confirmCommand;
			}
			set
			{
				bool flag = this._confirmCommand != value;
				if (flag)
				{
					this._confirmCommand = value;
					base.OnPropertyChanged("ConfirmCommand");
				}
			}
		}

		public VisualCommand CancelCommand
		{
			get
			{
				bool flag = this._cancelCommand == null;
				VisualCommand cancelCommand;
				if (flag)
				{
					this._cancelCommand = new VisualCommand(new Action(this.OnCancel));
				}
				cancelCommand = this._cancelCommand;
				return cancelCommand;
			}
			set
			{
				bool flag = this._cancelCommand != value;
				if (flag)
				{
					this._cancelCommand = value;
					base.OnPropertyChanged("CancelCommand");
				}
			}
		}

		public UpdateViewModel(AppInfo appInfo)
		{
			this.AppInfo = appInfo;
		}

		public event EventHandler Confirmed;

		public event EventHandler Canceled;

		public event EventHandler ReadyToShow;

		private void RaiseConfirmedEvent()
		{
			bool flag = this.Confirmed != null;
			if (flag)
			{
				this.Confirmed(this, EventArgs.Empty);
			}
		}

		private void RaiseCanceledEvent()
		{
			bool flag = this.Canceled != null;
			if (flag)
			{
				this.Canceled(this, EventArgs.Empty);
			}
		}

		private void RaiseReadyToShowEvent()
		{
			bool flag = this.ReadyToShow != null;
			if (flag)
			{
				this.ReadyToShow(this, EventArgs.Empty);
			}
		}

		private void OnConfirm()
		{
			this.RaiseConfirmedEvent();
		}

		private void OnCancel()
		{
			this.RaiseCanceledEvent();
		}

		public void Run()
		{
			this.GetUpdateInfo();
		}

		private void GetUpdateInfo()
		{
			// With no AppInfo, nothing is fetched and ReadyToShow is never raised.
			bool flag = this.AppInfo == null;
			if (!flag)
			{
				string updateLogUrl = AutoUpdateUtility.GetUpdateLogUrl(this.AppInfo);
				// The log is fetched in DoWork and applied in the RunWorkerCompleted handler,
				// which is the only place UpdateLog is set and ReadyToShow is raised.
				AsyncWorker asyncWorker = new AsyncWorker(true);
				asyncWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
				{
					try
					{
						WebClient webClient = new WebClient();
						Uri address = new Uri(updateLogUrl);
						e.Result = webClient.DownloadString(address);
					}
					catch (Exception exception)
					{
						// Exceptions from the request are logged and not rethrown, so none leave
						// the DoWork handler, and e.Result stays unassigned.
						CustomLogManager.Log(exception);
					}
				};
				asyncWorker.RunWorkerCompleted += delegate(object sender, AsyncWorkerCompletedEventArgs e)
				{
					// A cancelled or failed run skips ReadyToShow entirely, so the owner's dialog
					// stays closed.
					bool flag2 = !e.Cancelled;
					if (flag2)
					{
						bool flag3 = e.Error == null;
						if (flag3)
						{
							this.UpdateLog = (e.Result as string);
							// A null or empty log is replaced by a fixed default message, so
							// ReadyToShow always fires with some text to display.
							bool flag4 = string.IsNullOrEmpty(this.UpdateLog);
							if (flag4)
							{
								this.UpdateLog = "更新了国双点睛营销助手。";
							}
							this.RaiseReadyToShowEvent();
						}
					}
				};
				asyncWorker.Run();
			}
		}
	}
}

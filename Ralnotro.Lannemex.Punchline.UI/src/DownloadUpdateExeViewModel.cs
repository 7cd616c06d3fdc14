/*
 * Drives a download dialog for an update executable. Download starts a resumable download client
 * that writes to a temporary path ending in .exe. Progress callbacks map received bytes onto the
 * 10 to 100 range of DownloadProgress, and the completion callback is sent through the UI
 * dispatcher, where it records success or failure. _isDownloadFinished is the shared state that
 * decides whether the single button cancels or closes. The install command stays disabled until a
 * successful completion stores the downloaded file path, and the owner learns when to close its
 * window from the Canceled, Closed and Finished events.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
	using Ralnotro.Normezo.Punchline.Feature;
	using Ralnotro.Lannemex.Punchline.Common;
	using Ralnotro.Lannemex.Punchline.Https;
	using Ralnotro.Lannemex.Punchline.UICommon;
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Windows;
	public class DownloadUpdateExeViewModel : BaseViewModel
	{
		private string _currentStepInfo;
		private double _downloadProgress;
		private string _exeUrl;
		private VisualCommand _cancelCommand;
		private VisualCommand _installCommand;
		/// <summary>
		/// Progress begins at 10 and ends at 100; _downloadProgressLength (90) is the span that
		/// received bytes are scaled across.
		/// </summary>
		private readonly double _downloadBeginProgress;
		private readonly double _downloadEndProgress;
		private readonly double _downloadProgressLength;
		private string _buttonContent;
		private bool _isDownloadFinished;
		private string _exeFileName;
		private string ExeUrl
		{
			get
			{
				return this._exeUrl;
			}
			set
			{
				bool flag = this._exeUrl != value;
				if (flag)
				{
					this._exeUrl = value;
					base.OnPropertyChanged("ExeUrl");
				}
			}
		}

		public string CurrentStepInfo
		{
			get
			{
				return this._currentStepInfo;
			}
			private set
			{
				bool flag = this._currentStepInfo != value;
				if (flag)
				{
					this._currentStepInfo = value;
					base.OnPropertyChanged("CurrentStepInfo");
				}
			}
		}

		public double DownloadProgress
		{
			get
			{
				return this._downloadProgress;
			}
			private set
			{
				bool flag = this._downloadProgress != value;
				if (flag)
				{
					this._downloadProgress = value;
					base.OnPropertyChanged("DownloadProgress");
				}
			}
		}

		public string ButtonContent
		{
			get
			{
				return this._buttonContent;
			}
			set
			{
				bool flag = this._buttonContent != value;
				if (flag)
				{
					this._buttonContent = value;
					base.OnPropertyChanged("ButtonContent");
				}
			}
		}

		public DownloadUpdateExeViewModel(string url)
		{
			this._downloadBeginProgress = 10.0;
			this._downloadEndProgress = 100.0;
			this._downloadProgressLength = this._downloadEndProgress - this._downloadBeginProgress;
			// The caption starts as the cancel text, and both completion paths switch it to the
			// close text, matching OnCancel's branch on _isDownloadFinished.
			this._buttonContent = "取消";
			this._isDownloadFinished = false;
			this._exeFileName = string.Empty;
			this.DownloadProgress = this._downloadBeginProgress;
			this.ExeUrl = url;
		}

		public void Download()
		{
			// Reset before starting, so a repeat call makes the button act as cancel again until
			// the new download finishes.
			this._isDownloadFinished = false;
			this.CurrentStepInfo = "正在下载更新文件...";
			BreakpointContinousDownloadClient breakpointContinousDownloadClient = new BreakpointContinousDownloadClient();
			string tempFileName;
			tempFileName = Path.GetTempFileName();
			// The file is written to the temporary name with .exe appended, and
			// OnOperationCompleted later stores this same path for OnInstall to launch.
			tempFileName = string.Format("{0}.exe", tempFileName);
			// Progress updates are applied on whatever thread raises the event; only completion is
			// routed through the dispatcher.
			breakpointContinousDownloadClient.DownLoadProgeressed += delegate(object sender, DownloadEventArgs e)
			{
				this.RefreshDownloadProgress(e);
			};
			breakpointContinousDownloadClient.DownloadCompeleted += delegate(object sender, DownloadEventArgs e)
			{
				// Invoke runs the handler on the UI thread and waits for it, so the finished flag,
				// captions and install command change together there.
				Application.Current.Dispatcher.Invoke(new Action(delegate
				{
					this._isDownloadFinished = true;
					bool flag = e.Error == null;
					if (flag)
					{
						this.OnOperationCompleted(tempFileName);
					}
					else
					{
						this.OnOperationFailed();
					}
				}), new object[0]);
			};
			breakpointContinousDownloadClient.DownloadAsync(this.ExeUrl, tempFileName, null);
		}

		private void RefreshDownloadProgress(DownloadEventArgs args)
		{
			// Maps the byte ratio linearly onto 10..100; with 500 of 1000 bytes received, 90 * 500
			// / 1000 + 10 = 55.
			this.DownloadProgress = this._downloadProgressLength * (double)args.TotalReceived / (double)args.TotalSize + this._downloadBeginProgress;
		}

		public event EventHandler Canceled;

		public event EventHandler Finished;

		public event EventHandler Closed;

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
				bool flag = this._cancelCommand == value;
				if (!flag)
				{
					this._cancelCommand = value;
					base.OnPropertyChanged("CancelCommand");
				}
			}
		}

		public VisualCommand InstallCommand
		{
			get
			{
				bool flag = this._installCommand == null;
				VisualCommand installCommand;
				if (flag)
				{
					// Created disabled, both by the constructor flag and by the explicit
					// RaiseCanExecute(false); only OnOperationCompleted enables it.
					this._installCommand = new VisualCommand(new Action(this.OnInstall), false);
					this._installCommand.RaiseCanExecute(false);
				}
				installCommand = this._installCommand;
				return installCommand;
			}
			set
			{
				bool flag = this._installCommand == value;
				if (!flag)
				{
					this._installCommand = value;
					base.OnPropertyChanged("InstallCommand");
				}
			}
		}

		private void RaiseClosedEvent()
		{
			bool flag = this.Closed != null;
			if (flag)
			{
				this.Closed(this, EventArgs.Empty);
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

		private void RaiseFinishedEvent()
		{
			bool flag = this.Finished != null;
			if (flag)
			{
				this.Finished(this, EventArgs.Empty);
			}
		}

		private void OnCancel()
		{
			// Before completion the button cancels the update; afterwards, whether the download
			// succeeded or failed, it only closes the dialog.
			bool isDownloadFinished = this._isDownloadFinished;
			if (isDownloadFinished)
			{
				this.RaiseClosedEvent();
			}
			else
			{
				this.RaiseCanceledEvent();
			}
		}

		private void OnOperationCompleted(string fileName)
		{
			this.CurrentStepInfo = "下载完毕!";
			this.DownloadProgress = this._downloadEndProgress;
			this.ButtonContent = "关闭";
			this.InstallCommand.RaiseCanExecute(true);
			// OnInstall reads this path, which stays empty until a download succeeds.
			this._exeFileName = fileName;
		}

		private void OnOperationFailed()
		{
			this.InstallCommand.RaiseCanExecute(false);
			this.CurrentStepInfo = "下载失败!";
			// A failure also fills the bar to 100 and keeps install disabled, leaving close as the
			// only action.
			this.DownloadProgress = this._downloadEndProgress;
			this.ButtonContent = "关闭";
		}

		private void OnInstall()
		{
			// Finished is raised before the installer starts, so the owner can close the dialog
			// first; the return value of Start is not used.
			this.RaiseFinishedEvent();
			var process = new Process();
			process.StartInfo.FileName = this._exeFileName;
			process.StartInfo.Arguments = "";
			bool flag = process.Start();
		}
	}
}

/*
 * Offers two routes to an update. CheckUpdate asks an UpdateManager for update information; when a
 * result exists and AutoUpdateManager accepts it, a modal dialog shows the update log, and
 * confirming it launches a separate updater executable and exits the application. Update instead
 * opens a dialog that downloads an update executable through DownloadUpdateExeViewModel and closes
 * on its Canceled, Closed or Finished events.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
	using Ralnotro.Normezo.Punchline.Feature;
	using Ralnotro.Lannemex.Punchline.Common;
	using Ralnotro.Lannemex.Punchline.UICommon;
	using Ralnotro.Lannemex.Punchline.UIControls;
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Windows;
	public static class UpdateChecker
	{
		public static void CheckUpdate()
		{
			UpdateManager updateManager = new UpdateManager();
			updateManager.AccountUpdateCompleted += delegate(object sender, AccountUpdateCompletedEventArgs e)
			{
				bool flag = e.UpdateCheckResult != null;
				if (flag)
				{
					bool flag2 = AutoUpdateManager.CheckUpdate(e.UpdateCheckResult);
					if (flag2)
					{
						UpdateChecker.ShowUpdateView(e.UpdateCheckResult);
					}
				}
			};
			updateManager.CheckAccountUpdateInfo();
		}

		public static void ShowUpdateView(AppInfo appInfo)
		{
			bool flag = appInfo == null;
			if (!flag)
			{
				CommonChildWindow newWindow = new CommonChildWindow("更新程序");
				UpdateView updateView = new UpdateView();
				UpdateViewModel updateViewModel = new UpdateViewModel(appInfo);
				updateViewModel.Confirmed += delegate
				{
					// Setting DialogResult closes the modal window before the updater is launched
					// and the application exits.
					newWindow.DialogResult = new bool?(true);
					UpdateChecker.CreateUpdateProcess(appInfo);
				};
				updateViewModel.Canceled += delegate
				{
					newWindow.DialogResult = new bool?(false);
				};
				updateView.DataContext = updateViewModel;
				newWindow.Content = updateView;
				// ShowDialog waits until the view model has loaded its log, so Run must come after
				// these handlers are attached; if that load never succeeds, no dialog appears.
				updateViewModel.ReadyToShow += delegate
				{
					newWindow.ShowDialog();
				};
				updateViewModel.Run();
			}
		}

		private static void CreateUpdateProcess(AppInfo appInfo)
		{
			// The updater is looked up beside the running executable, and the process starts with
			// that directory as its working directory.
			string directoryName = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			// The arguments are the update URL and the app ID separated by one space; a URL u and
			// an ID 7 give "u 7".
			string arguments = string.Format("{0} {1}", appInfo.Url, appInfo.AppID);
			Process process = new Process();
			string text = "Ralnotro.Lannemex.Punchline.Updater.exe";
			process.StartInfo.FileName = text;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.WorkingDirectory = directoryName;
			// When the updater file is not found in that directory, the method throws instead of
			// starting the process.
			bool flag = string.IsNullOrEmpty(directoryName) || string.IsNullOrEmpty(text) || !File.Exists(Path.Combine(directoryName, text));
			if (flag)
			{
				throw new InvalidOperationException("更新程序丢失，更新失败!");
			}
			bool flag2 = process.Start();
			// The application exits right after the updater is started, whatever Start returned.
			GlobalFunctions.Instance.ExitCommand.Execute(null);
		}

		public static void Update(AppInfo appInfo)
		{
			bool flag = appInfo == null;
			if (!flag)
			{
				string exeUpdateUrl = AutoUpdateUtility.GetUpdateExeUrl(appInfo);
				CommonChildWindow newWindow = new CommonChildWindow("下载更新文件");
				DownloadUpdateExeView downloadUpdateExeView = new DownloadUpdateExeView();
				DownloadUpdateExeViewModel downloadUpdateExeViewModel = new DownloadUpdateExeViewModel(exeUpdateUrl);
				downloadUpdateExeViewModel.Canceled += delegate
				{
					MessageBox.Show("更新已取消!");
					newWindow.DialogResult = new bool?(false);
				};
				downloadUpdateExeViewModel.Closed += delegate
				{
					newWindow.DialogResult = new bool?(false);
				};
				downloadUpdateExeViewModel.Finished += delegate
				{
					newWindow.DialogResult = new bool?(true);
				};
				downloadUpdateExeView.DataContext = downloadUpdateExeViewModel;
				newWindow.Content = downloadUpdateExeView;
				// The download starts before ShowDialog because ShowDialog blocks until one of the
				// three handlers sets DialogResult.
				downloadUpdateExeViewModel.Download();
				newWindow.ShowDialog();
			}
		}
	}
}

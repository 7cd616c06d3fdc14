/*
 * Starts the updater from its command line: exactly two arguments, a URL then an app ID, become an
 * AppInfo passed to UpdateChecker.Update, and any other count shuts down. Unhandled dispatcher
 * exceptions show a message, are marked handled, and close the app when no main window is visible.
 */
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.UI;

namespace Ralnotro.Lannemex.Punchline.Updater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Subscribed before Update runs, so its UI-thread exceptions reach this handler.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;

            if (e.Args.Count() != 2)
            {
                this.Shutdown();
                return;
            }

            var info = new AppInfo() { Url = e.Args[0], AppID = e.Args[1] };

            UpdateChecker.Update(info);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show("更新过程发生了异常，请重新启动星河点睛营销助手!");
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Marking it handled stops WPF from ending the process, so a visible window stays
                // open.
                e.Handled = true;

                if (this.MainWindow == null || this.MainWindow.Visibility == Visibility.Collapsed)
                {
                    this.Shutdown();
                }
            }
        }
    }
}

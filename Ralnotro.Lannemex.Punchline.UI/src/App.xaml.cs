using System.Windows;
using System.Windows.Threading;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show("程序发生了异常：" + e.Exception.Message);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Marking the exception handled keeps the program running after the message.
                e.Handled = true;
            }
        }
    }
}

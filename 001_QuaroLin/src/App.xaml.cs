using System.Threading;
using System.Windows;
using QuaroLin.Models.WindowMessage;
using QuaroLin.ViewModels;
using QuaroLin.Views;

namespace QuaroLin
{
    /// <summary>
    /// The start: one instance only (a second start asks the first to open its settings and ends), then the hidden
    /// main window. The program stays resident; it ends through Environment.Exit (Kill message, or after starting the
    /// updater).
    /// </summary>
    public partial class App : Application
    {
        private const string SingleInstanceMutexName = "QuaroLin_ShindanKun_SingleInstance";

        // Held for the life of the process so that the name stays taken.
        private static Mutex SingleInstanceMutex;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SingleInstanceMutex = new Mutex(true, SingleInstanceMutexName, out bool createdNew);
            if (!createdNew)
            {
                new WindowMessageManager().PostMessage(ProcessOperation.OpenSettingDialog);
                this.Shutdown();
                return;
            }

            var window = new MainWindow();
            window.Show();
            ((MainWindowViewModel)window.DataContext).Initialize();
        }
    }
}

/*
 * The program: opens the main window on start, and on exit closes the working database and
 * deletes the temporary files, as the Home button does.
 */
using System.Windows;
using Interface.Helpers;

namespace Interface
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            FileActions.CloseDatabasesAndDeleteTemporaryFiles();
            base.OnExit(e);
        }
    }
}

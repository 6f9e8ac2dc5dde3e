/*
 * Sets up the WPF application. The static constructor initializes MvvmLight's DispatcherHelper
 * before any App instance runs. Startup attaches a handler that shows a generic message box and
 * traces each exception left unhandled on the UI dispatcher.
 */
using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }
        static App()
        {
            DispatcherHelper.Initialize();
        }

        static void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show("Erreur imprévue, désolé");
            MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error in mvve", e.Exception);
        }
    }
}

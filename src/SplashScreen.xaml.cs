/*
 * Hosts the loading view model. The window builds a SplashScreenVM. Once loaded, it subscribes to
 * messenger requests to close itself or open the main window, then executes the model's
 * LoadedCommand.
 */
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
using MetaVideoEditorEvolved.ViewModel;
using System.Windows;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Logique d'interaction pour SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        private bool isRebuild;
        private SplashScreenVM vm;

        public SplashScreen()
        {
            InitializeComponent();
            // This runs while isRebuild is still false, even when reached through the bool
            // constructor, which then builds a second model and replaces this one.
            vm = new SplashScreenVM(isRebuild);
            this.DataContext = vm;
        }

        public SplashScreen( bool isRebuild)
            : this()
        {
            this.isRebuild = isRebuild;
            if (Application.Current.MainWindow != null && Application.Current.MainWindow != this)
                Owner = Application.Current.MainWindow;

            vm = new SplashScreenVM(this.isRebuild);
            this.DataContext = vm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are registered before the command runs, so the messages sent when the
            // worker completes are received.
            Messenger.Default.Register<CloseMessage>(this, message => { if (message.WindowToClose == WindowType.SplashScreen) Close(); });
            Messenger.Default.Register<OpenWindowMessage>(this, message => { if (message.WindowToOpen == WindowType.MainWindow) { MainWindow mw = new MainWindow(); mw.Show(); } });
            vm.LoadedCommand.Execute(null);
        }
    }
}

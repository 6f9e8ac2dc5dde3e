using System.Windows;
using MetaVideoEditorEvolved.ViewModel;

namespace MetaVideoEditorEvolved
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The splash screen, the first window, was the main window until now: the other
            // windows take this one as their owner.
            Application.Current.MainWindow = this;
            DataContext = new MainWindowVM();
        }
    }
}

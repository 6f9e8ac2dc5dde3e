using System.Diagnostics;
using System.Windows;
namespace MetaVideoEditorEvolved
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
        public void HandleRequestNavigate(object sender, RoutedEventArgs e)
        {
            // Reads the target from the hyperlink named hl, so the event always opens that link,
            // whichever hyperlink raised it.
            string navigateUri = hl.NavigateUri.ToString();
            // Hands the address to the shell, so the user's default browser opens it outside this
            // window.
            Process.Start(new ProcessStartInfo(navigateUri));
            // Mark the event as handled, so the framework doesn't attempt
            // to navigate to the HyperLink destination.
            e.Handled = true;
        }
    }
}

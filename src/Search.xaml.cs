/*
 * Code-behind for the search window, owned by the main window, which closes on a CloseMessage
 * naming Search. Clicked hyperlinks open through Process.Start, and Return in the text box runs
 * the view model's search. A double-click with a selected entry applies it through SearchVM and
 * closes the window.
 */
using MetaVideoEditorEvolved.Messages;
using MetaVideoEditorEvolved.ViewModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Logique d'interaction pour Search.xaml
    /// </summary>
    public partial class Search : Window
    {
        public Search()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<CloseMessage>(this, message => { if (message.WindowToClose == WindowType.Search) Close(); });
        }

        private void NavigateHyperlink_Click(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled keeps WPF from also navigating the hyperlink itself after
            // the URI is passed to Process.Start.
            e.Handled = true;
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ListBoxMediaItem.SelectedItem != null)
            {
                (this.DataContext as SearchVM).UpdateItemSelected();
                Close();
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                (this.DataContext as SearchVM).SearchMedia();
        }

        private void SearchWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SearchBox.Focus();
            SearchBox.SelectAll();
        }
    }
}

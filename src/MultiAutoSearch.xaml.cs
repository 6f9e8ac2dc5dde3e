/*
 * Code-behind for a window owned by the main window. It closes itself on a CloseMessage naming
 * MultiAutoSearch, and scrolls to and focuses the list entry named by a MediaItemChanged message.
 * It forwards closing and list double-clicks to commands on its MultiAutoSearchVM data context.
 */
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MetaVideoEditorEvolved.ViewModel;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Logique d'interaction pour MultiAutoSearch.xaml
    /// </summary>
    public partial class MultiAutoSearch : Window
    {
        public MultiAutoSearch()
        {
            InitializeComponent();
            Messenger.Default.Register<CloseMessage>(this, message => { if (message.WindowToClose == WindowType.MultiAutoSearch) base.Close(); });
            Messenger.Default.Register<MediaItemChanged>(this, message =>
            {
                // ContainerFromItem yields null when no container exists for the item, as for a
                // message built with a media item, whose SearchItem is null; nothing happens then.
                ListBoxItem lst = listBox.ItemContainerGenerator.ContainerFromItem(message.SearchItem) as ListBoxItem;
                if (lst != null)
                {
                    this.listBox.ScrollIntoView(lst);
                    lst.Focus();
                }
            });
            Owner = Application.Current.MainWindow;
            // Closing the window stops the search or save before its next video.
            Closing += (sender, e) => (DataContext as MultiAutoSearchVM).ClosingCommand.Execute(null);
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Runs the view model's double-click command only when its CanExecute allows it.
            var command = (DataContext as MultiAutoSearchVM).DoubleClickListBox;
            if (command.CanExecute(null))
                command.Execute(null);
        }
    }
}

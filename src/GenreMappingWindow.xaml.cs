/*
 * Same pattern for the genre mapping dialog: owned by the main window, and closed by a
 * CloseMessage naming WindowType.GenreMappingWindow.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;

namespace MetaVideoEditorEvolved
{
    public partial class GenreMappingWindow : Window
    {
        public GenreMappingWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Messenger.Default.Register<CloseMessage>(this, message => { if (message.WindowToClose == WindowType.GenreMappingWindow) Close(); });
        }
    }
}

/*
 * Dialog owned by the main window that closes itself when the default messenger delivers a
 * CloseMessage naming this window type. Messages naming other windows are ignored.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;

namespace MetaVideoEditorEvolved
{
    public partial class CreateMediaFolderWindow : Window
    {
        public CreateMediaFolderWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Messenger.Default.Register<CloseMessage>(this, message => { if (message.WindowToClose == WindowType.CreateMediaFolderWindow) Close(); });
        }
    }
}

/*
 * Settings window owned by the main window that closes itself when a CloseMessage names
 * WindowType.SettingsWindow, ignoring close messages for other windows.
 */
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
using System.Windows;
using System.Windows.Controls;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Logique d'interaction pour SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            Messenger.Default.Register<CloseMessage>(this, message =>
            {
                if (message.WindowToClose == WindowType.SettingsWindow)
                    Close();
            });
            // An owned window stays in front of the main window.
            Owner = Application.Current.MainWindow;
        }
    }
}

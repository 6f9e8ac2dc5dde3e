/*
 * Wizard window that listens on the default messenger for CloseMessage and closes itself when a
 * message targets it.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
namespace MetaVideoEditorEvolved
{
    public partial class ConfigWizard
    {
        public ConfigWizard()
        {
            InitializeComponent();
            Messenger.Default.Register<CloseMessage>(this, message =>
                {
                    // Close messages naming any other window type are ignored here.
                    if (message.WindowToClose == WindowType.ConfigWizard)
                        Close();
                }
            );
        }
    }
}

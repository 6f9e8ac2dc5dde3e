using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
using mveEngine;

namespace MetaVideoEditorEvolved.ViewModel
{
    /// <summary>
    /// The first-run wizard: the Settings' saver add-ins, root folders and provider add-ins, one
    /// tab each.
    /// </summary>
    public class ConfigWizardVM : SettingsWindowVM
    {
        private int selectedTabIndex;

        public ConfigWizardVM()
        {
            BackCommand = new RelayCommand(() => SelectedTabIndex--, () => SelectedTabIndex > 0);
            NextCommand = new RelayCommand(() => SelectedTabIndex++, () => SelectedTabIndex < 2);
            // The Settings' confirmation saves the folders and the add-ins; the wizard then never
            // comes back.
            FinishCommand = new RelayCommand(() =>
            {
                ConfirmCommand.Execute(null);
                Config.Instance.IsFirstRun = false;
                Messenger.Default.Send(new CloseMessage { WindowToClose = WindowType.ConfigWizard });
            });
        }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                RaisePropertyChanged("SelectedTabIndex");
            }
        }

        public ICommand BackCommand { get; private set; }
        public ICommand NextCommand { get; private set; }
        public ICommand FinishCommand { get; private set; }
    }
}

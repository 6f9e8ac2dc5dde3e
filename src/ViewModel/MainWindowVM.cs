/*
 * Backs the main window. Library reads the session's flat item list each time it is asked, and
 * SelectedVideo holds the current choice. Each command opens a modal window with a new view model
 * of its own. The messenger registration makes bindings re-read Library when a refresh
 * notification arrives.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;

namespace MetaVideoEditorEvolved.ViewModel
{
    /// <summary>
    /// View model of the main window: the library, the selected video, and the commands that open
    /// the other windows.
    /// </summary>
    public class MainWindowVM : ViewModelBase
    {
        private VideoMediaElement selectedVideo;

        public MainWindowVM()
        {
            // A rebuild made a new library; the list shows it once the rebuild is over.
            Messenger.Default.Register<NotificationMessage>(this, message =>
            {
                if (message.Notification == KernelHelper.RefreshDataNotification)
                    RaisePropertyChanged("Library");
            });
            // Can run only while a video is selected. The search dialog gets that video through
            // its view model.
            SearchCommand = new RelayCommand(() => new Search { DataContext = new SearchVM(SelectedVideo) }.ShowDialog(), () => SelectedVideo != null);
            AutoSearchCommand = new RelayCommand(() => ShowMultiAutoSearch(false));
            // Save opens the same window as the automatic search, with isSaveAction true.
            SaveCommand = new RelayCommand(() => ShowMultiAutoSearch(true));
            // The splash screen is shown modally, so a caller such as the settings command
            // continues only after it closes.
            RebuildCommand = new RelayCommand(() => new SplashScreen(true).ShowDialog());
            SettingsCommand = new RelayCommand(() =>
            {
                var settings = new SettingsWindowVM();
                new SettingsWindow { DataContext = settings }.ShowDialog();
                // The root folders changed: the library is scanned again.
                if (settings.CanRebuild)
                    RebuildCommand.Execute(null);
            });
            GenreMappingCommand = new RelayCommand(() => new GenreMappingWindow { DataContext = new MappingGenreWindowVM() }.ShowDialog());
            CreateMediaFolderCommand = new RelayCommand(() => new CreateMediaFolderWindow { DataContext = new CreateMediaFolderVM() }.ShowDialog());
            AboutCommand = new RelayCommand(() => new AboutWindow { Owner = Application.Current.MainWindow, DataContext = new AboutWindowVM() }.ShowDialog());
        }

        public List<MediaItemBaseEntity> Library
        {
            // Not cached: every get goes back to KernelSessionManager, so a rebuilt list is seen
            // as soon as Library is read again.
            get { return KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems; }
        }

        public VideoMediaElement SelectedVideo
        {
            get { return selectedVideo; }
            set { Set(ref selectedVideo, value); }
        }

        public ICommand SearchCommand { get; private set; }
        public ICommand AutoSearchCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand RebuildCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public ICommand GenreMappingCommand { get; private set; }
        public ICommand CreateMediaFolderCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }

        /// <summary>
        /// Searches or saves the videos checked for update.
        /// </summary>
        private void ShowMultiAutoSearch(bool isSaveAction)
        {
            // Every library entry is cast to VideoMediaElement, so any other entity type throws
            // InvalidCastException. When nothing is checked, the window still opens with an empty
            // list.
            var videos = Library.Where(video => ((VideoMediaElement)video).IsCheckedForUpdate).ToList();
            new MultiAutoSearch { DataContext = new MultiAutoSearchVM(videos, isSaveAction) }.ShowDialog();
        }
    }
}

/*
 * View model that loads items for a chosen directory and processes them in the background. Setting
 * Path, directly or through the folder dialog, builds a CreateMediaFolderHelper for it and reloads
 * Items from the helper. ExecuteCommand starts a worker that hands each item to the helper's
 * CreateMediaFolder. Execute and Close are disabled while that worker is busy. The path list
 * starts from the configured root folders and gains each new path chosen.
 */
using GalaSoft.MvvmLight;
using MetaVideoEditorEvolved.Entity;
using MetaVideoEditorEvolved.Helper;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace MetaVideoEditorEvolved.ViewModel
{
    public class CreateMediaFolderVM : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Shared by the Execute and Close guards: while IsBusy is true, both commands are
        /// disabled.
        /// </summary>
        BackgroundWorker bwMoveMedia = new BackgroundWorker();

        string path;
        CreateMediaFolderHelper helper;
        ObservableCollection<CreateMediaFolderItem> items = new ObservableCollection<CreateMediaFolderItem>();
        ObservableCollection<string> folderMediaList;

        #endregion

        #region Properties

        public ObservableCollection<string> FolderMediaList
        {
            get
            {
                return folderMediaList;
            }
        }

        public ObservableCollection<CreateMediaFolderItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                base.RaisePropertyChanged("Items");
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                // Adds the value only once, so choosing the same directory twice leaves a single
                // list entry.
                if (!FolderMediaList.Contains(value))
                    FolderMediaList.Add(value);

                helper = new CreateMediaFolderHelper(value);
                // If the helper throws here, path keeps its old value, but the list entry added
                // above stays.
                Items = new ObservableCollection<CreateMediaFolderItem>(helper.GetMediaFolder());
                path = value;

                RaisePropertyChanged("Path");
            }
        }

        #endregion

        #region Constructor

        public CreateMediaFolderVM()
        {
            //Commands
            CloseCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new Messages.CloseMessage() { WindowToClose = Messages.WindowType.CreateMediaFolderWindow }), () => bwMoveMedia != null && !bwMoveMedia.IsBusy);
            Action fireandforget = () => bwMoveMedia.RunWorkerAsync();
            // Enabled only with a non-empty path, at least one item and an idle worker, so this
            // command does not start the worker while it is busy.
            ExecuteCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(fireandforget, () => !string.IsNullOrEmpty(Path) && Items != null && Items.Any() && bwMoveMedia != null && !bwMoveMedia.IsBusy);
            ChooseDirectoryCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() =>
                {
                    FolderBrowserDialog fld = new FolderBrowserDialog();
                    if (fld.ShowDialog() == DialogResult.OK)
                        Path = fld.SelectedPath;
                });

            folderMediaList = new ObservableCollection<string>(mveEngine.Config.Instance.RootFolders);

            bwMoveMedia.DoWork += (s, e) =>
                {                    
                    // Runs on a worker thread and reads Items and helper when it starts, so a run
                    // uses the helper made for the last Path set.
                    foreach (CreateMediaFolderItem cre in Items)
	                {
                         helper.CreateMediaFolder(cre);
	                }                    
            };
            // A failure stops the run at that video; the user is shown the error.
            bwMoveMedia.RunWorkerCompleted += (s, e) =>
                {
                    if (e.Error != null)
                        MessageBox.Show(e.Error.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                };
        }

        #endregion

        #region Commands

        public ICommand CloseCommand { get; private set; }
        public ICommand ChooseDirectoryCommand { get; private set; }
        public ICommand ExecuteCommand { get; private set; }

        #endregion
    }
}

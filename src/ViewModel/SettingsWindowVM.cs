/*
 * Backs the settings window. The constructor copies each value from Config.Instance and the three
 * add-in managers into bindable properties. The view edits those copies through bindings and
 * commands, and ConfirmCommand writes them all back before sending a CloseMessage. The reader,
 * provider and saver add-in lists each have a selected item, a selected index and a checklist of
 * AddInProperty values that work together: changing the selection stores the checklist into the
 * previously selected add-in and builds a new one. CancelCommand reloads the add-in configuration
 * files and closes the window without writing anything to Config.Instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Engine;
using MetaVideoEditorEvolved.Engine.Entity;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.Messages;
using mveEngine;
using Kernel = mveEngine.Kernel;

#endregion

namespace MetaVideoEditorEvolved.ViewModel
{
    /// <summary>
    /// ViewModel for SettingsWindow
    /// </summary>
    public class SettingsWindowVM : ViewModelBase
    {

        #region Constructor
        #region Declarative part
        /// <summary>
        /// folders is the editable copy of Config.Instance.RootFolders. mediaBrowserFolders holds
        /// the result of FileUtil.GetMBfolders, and MediaBrowserFolderCommand reads it to merge
        /// those entries into folders.
        /// </summary>
        private ObservableCollection<string> folders;
        private ObservableCollection<string> mediaBrowserFolders;

        /// <summary>
        /// Each list is a snapshot of one manager's AddIns sorted by Index. It is rebuilt from the
        /// manager after every up or down move so the view shows the new order.
        /// </summary>
        private ObservableCollection<AddInInformation> saverAddIns;
        private ObservableCollection<AddInInformation> providerAddIns;
        private ObservableCollection<AddInInformation> readerAddIns;
        /// <summary>
        /// The current selection of each add-in list. Their setters save and rebuild the matching
        /// checklist, so new selections should go through the properties and not straight into
        /// these fields.
        /// </summary>
        private AddInInformation saverAddInSelected;
        private AddInInformation providerAddInSelected;
        private AddInInformation readerAddInSelected;

        /// <summary>
        /// String settings loaded from Config.Instance in the constructor and written back by
        /// ConfirmCommand. selectedTraceLevel must hold a TracerLevel name because ConfirmCommand
        /// parses it with Enum.Parse.
        /// </summary>
        private string folderSelected;
        private string filmExtension;
        private string backgroundDisplaySelected;
        private string patternMovies;
        private string patternSeries;
        private string patternSeason;
        private string patternEpisodes;
        private string vlcPath;
        private string selectedTraceLevel;

        /// <summary>
        /// Boolean settings paired one to one with Config.Instance flags. isSaveWindowGeometry is
        /// paired with Config.Instance.FullscreenMode.
        /// </summary>
        private bool isActivateDebug;
        private bool isOnlyAddMissingData;
        private bool isSaveWindowGeometry;
        private bool canUseColorsInTheTree;
        private bool enableMoviesRenaming;
        private bool enableSeriesRenaming;
        private bool enableSeasonsRenaming;
        private bool enableEpisodeRenaming;
        private bool removeAccentsFromCharacters;
        private bool useProxy;
        private bool useGenreMapping;

        /// <summary>
        /// Starts collapsed, so no progress bar is shown until this is set to another Visibility
        /// value.
        /// </summary>
        private Visibility progressBarVisibility = Visibility.Collapsed;

        /// <summary>
        /// Checklists for the selected add-in of each kind, with one entry per AddInProperty name.
        /// Each stays empty until an add-in of that kind is selected and is replaced on every
        /// selection change.
        /// </summary>
        private ObservableCollection<AddInPropertyChecked> addinReaderPropertiesChecked =
            new ObservableCollection<AddInPropertyChecked>();
        private ObservableCollection<AddInPropertyChecked> addinProviderPropertiesChecked =
            new ObservableCollection<AddInPropertyChecked>();
        private ObservableCollection<AddInPropertyChecked> addinSaverPropertiesChecked =
            new ObservableCollection<AddInPropertyChecked>();
        /// <summary>
        /// minimumSizeSelected and numberBackdropChoiceSelected hold the values read from
        /// Config.Instance.MinBackdropWidth and MaxBdSaved, and ConfirmCommand writes them back
        /// unchanged.
        /// </summary>
        private int minimumSizeSelected;
        private int numberBackdropChoiceSelected;
        /// <summary>
        /// Positions of the selection in each add-in list. The up and down commands use them to
        /// find the neighbour whose Index is swapped, so each must agree with the matching selected
        /// item.
        /// </summary>
        private int localPluginSelectedIndex;
        private int providerPluginSelectedIndex;
        private int saverPluginSelectedIndex;
        #endregion

        /// <summary>
        /// Initializes a new instance of the SettingsWindowVM class.
        /// </summary>
        public SettingsWindowVM()
        {
            // The three lists are sorted by each add-in's Index, the same value the up and down
            // commands change, so list position follows Index order.
            this.saverAddIns =
                new ObservableCollection<AddInInformation>(
                    AddInSaverManager.Current.AddIns.OrderBy(a => a.Index));
            this.providerAddIns =
                new ObservableCollection<AddInInformation>(
                    AddInProviderManager.Current.AddIns.OrderBy(a => a.Index));
            this.readerAddIns =
                new ObservableCollection<AddInInformation>(
                    AddInReaderManager.Current.AddIns.OrderBy(a => a.Index));
            // Assigned to the field rather than the property. It holds every TracerLevel name, so
            // any entry chosen from it parses back in ConfirmCommand.
            this.traceLevels = new ObservableCollection<string>(Enum.GetNames(typeof(TracerLevel)));
            // Folders gets its own collection, so adding or removing folders leaves
            // Config.Instance.RootFolders as it was until ConfirmCommand.
            this.Folders = new ObservableCollection<string>(Config.Instance.RootFolders);
            this.MediaBrowserFolders = new ObservableCollection<string>(FileUtil.GetMBfolders());
            // Each setting is copied through its property. Config.Instance is not written again
            // until ConfirmCommand, which is why CancelCommand needs no undo for these values.
            this.IsActivateDebug = Config.Instance.EnableTraceLogging;
            this.IsOnlyAddMissingData = Config.Instance.AddMissingData;
            this.FilmExtension = Config.Instance.FilmExtension;
            this.MinimumSizeSelected = Config.Instance.MinBackdropWidth;
            this.NumberBackdropChoiceSelected = Config.Instance.MaxBdSaved;
            this.BackgroundDisplaySelected = Config.Instance.Background;
            // The window-geometry option is loaded from FullscreenMode and saved back to it.
            this.IsSaveWindowGeometry = Config.Instance.FullscreenMode;
            this.CanUseColorsInTheTree = Config.Instance.UseTreeColor;
            this.EnableEpisodeRenaming = Config.Instance.RenameEpisodes;
            this.EnableMoviesRenaming = Config.Instance.RenameMovies;
            this.EnableSeasonsRenaming = Config.Instance.RenameSeasons;
            this.EnableSeriesRenaming = Config.Instance.RenameSeries;
            this.RemoveAccentsFromCharacters = Config.Instance.RemoveAccents;
            this.PatternEpisodes = Config.Instance.EpisodePattern;
            this.PatternMovies = Config.Instance.MoviePattern;
            this.PatternSeason = Config.Instance.SeasonPattern;
            this.PatternSeries = Config.Instance.SeriesPattern;
            this.VlcPath = Config.Instance.VlcPath;
            this.UseProxy = Config.Instance.useProxy;
            this.SelectedTraceLevel = Config.Instance.TraceLevel;
            this.UseGenreMapping = Config.Instance.UseGenreMapping;
        }
        #endregion

        #region Properties

        #region Basic settings
        /// <summary>
        /// Gets the Folders list
        /// </summary>
        public ObservableCollection<string> Folders
        {
            get
            {
                return folders;
            }

            set
            {
                folders = value;
                // Replacing the whole collection raises this notification. Add and Remove on the
                // collection notify through ObservableCollection itself.
                RaisePropertyChanged("Folders");
            }
        }

        /// <summary>
        /// Gets the MediaBrowser folders list
        /// </summary>
        public ObservableCollection<string> MediaBrowserFolders
        {
            get
            {
                return this.mediaBrowserFolders;
            }

            set
            {
                this.mediaBrowserFolders = value;
                RaisePropertyChanged("MediaBrowserFolders");
            }
        }

        /// <summary>
        /// Gets the folder selected int the combobox
        /// </summary>
        public string FolderSelected
        {
            get
            {
                return folderSelected;
            }

            set
            {
                folderSelected = value;
                // Read by RemoveFolderCommand, whose can-execute test needs a non-empty value
                // here.
                RaisePropertyChanged("FolderSelected");
            }
        }

        /// <summary>
        /// Gets command SetVlcPathCommand bind to button SetVlcPathButton
        /// </summary>
        public ICommand SetVlcPathCommand
        {
            get
            {
                // A new RelayCommand is built on every read of this property. The dialog filter
                // offers only files named vlc.exe, and VlcPath changes only when the user confirms
                // with OK.
                return new RelayCommand(() =>
                {
                    var dialog = new OpenFileDialog { Filter = "vlc application|vlc.exe" };
                    var result = dialog.ShowDialog();

                    if (result.Equals(DialogResult.OK))
                    {
                        VlcPath = dialog.FileName;
                    }
                });
            }
        }

        /// <summary>
        /// Gets command AddFolderCommand bind to button AddFolderButton
        /// </summary>
        public ICommand AddFolderCommand
        {
            get
            {
                // A folder already in Folders is not added again, and CanRebuild is set only when
                // a new folder is actually added. Cancelling the dialog changes nothing.
                return new RelayCommand(() =>
                    {
                        var folderDialog = new FolderBrowserDialog();
                        var result = folderDialog.ShowDialog();

                        if (result.Equals(DialogResult.OK))
                        {
                            // Contains compares the path strings exactly, so the same folder
                            // written in a different case or with a trailing separator counts as
                            // new.
                            if (!this.Folders.Contains(folderDialog.SelectedPath))
                            {
                                this.Folders.Add(folderDialog.SelectedPath);
                                this.CanRebuild = true;
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Gets command RemoveFolderCommand bind to button RemoveFolderButton
        /// </summary>
        public ICommand RemoveFolderCommand
        {
            get
            {
                // Enabled only while FolderSelected is non-empty. CanRebuild is set once the
                // removal has run.
                return new RelayCommand(() =>
                {
                    this.Folders.Remove(this.FolderSelected);
                    this.CanRebuild = true;
                },
                        ()=>!string.IsNullOrEmpty(this.FolderSelected));
            }
        }

        /// <summary>
        /// Gets command MediaBrowserFolderCommand bind to button MediaBrowserFolder
        /// </summary>
        public ICommand MediaBrowserFolderCommand
        {
            get
            {
                // Adds every MediaBrowser folder that is not yet listed to the end of Folders,
                // keeping the existing order. If MediaBrowserFolders is empty or all its entries
                // are already present, nothing changes and CanRebuild keeps its value.
                return new RelayCommand(() =>
                {
                    foreach (var tmpFolder in this.MediaBrowserFolders)
                    {
                        if (!this.Folders.Contains(tmpFolder))
                        {
                            this.Folders.Add(tmpFolder);
                            this.CanRebuild = true;
                        }
                    }
                });
            }
        }

        #endregion

        #region Advanced settings

        /// <summary>
        /// Filled once in the constructor with the TracerLevel enum names.
        /// </summary>
        private ObservableCollection<string> traceLevels;
        /// <summary>
        /// Gets the TraceLevels list
        /// </summary>
        public ObservableCollection<string> TraceLevels
        {
            get
            {
                return traceLevels;
            }

            set
            {
                traceLevels = value;
                RaisePropertyChanged("TraceLevels");
            }
        }

        /// <summary>
        /// Gets the Selected TraceLevel in the ComboBox
        /// </summary>
        public string SelectedTraceLevel
        {
            get
            {
                return selectedTraceLevel;
            }

            set
            {
                selectedTraceLevel = value;
                RaisePropertyChanged("SelectedTraceLevel");
            }
        }
        /// <summary>
        /// Gets the state of Proxy (used or not)
        /// </summary>
        public bool UseProxy
        {
            get
            {
                return useProxy;
            }
            set
            {
                useProxy = value;
                RaisePropertyChanged("UseProxy");
            }
        }
        /// <summary>
        /// Gets the state of the Genre Mapping
        /// </summary>
        public bool UseGenreMapping
        {
            get
            {
                return useGenreMapping;
            }
            set
            {
                useGenreMapping = value;
                RaisePropertyChanged("UseGenreMapping");
            }
        }
        /// <summary>
        /// Gest the path to VLC application
        /// </summary>
        public string VlcPath
        {
            get
            {
                return vlcPath;
            }
            set
            {
                vlcPath = value;
                RaisePropertyChanged("VlcPath");
            }
        }

        /// <summary>
        /// Gets if debug is activate or not
        /// </summary>
        public bool IsActivateDebug
        {
            get
            {
                return isActivateDebug;
            }

            set
            {
                isActivateDebug = value;
                RaisePropertyChanged("IsActivateDebug");
            }
        }

        /// <summary>
        /// Gets if we only need to retreive missing data in the database
        /// </summary>
        public bool IsOnlyAddMissingData
        {
            get
            {
                return isOnlyAddMissingData;
            }

            set
            {
                isOnlyAddMissingData = value;
                RaisePropertyChanged("IsOnlyAddMissingData");
            }
        }

        /// <summary>
        /// Gets the film extension
        /// </summary>
        public string FilmExtension
        {
            get
            {
                return filmExtension;
            }

            set
            {
                filmExtension = value;
                RaisePropertyChanged("FilmExtension");
            }
        }

        /// <summary>
        /// Gets the list of Minimum size available
        /// </summary>
        public List<int> MinimumSizes
        {
            // A new list on every read, holding the offered minimum backdrop widths in ascending
            // order from 0 to 2000.
            get { return new List<int> { 0, 200, 400, 600, 800, 1000, 1200, 1600, 2000 }; }
        }

        /// <summary>
        /// Gets the minimum backdrop size selected
        /// </summary>
        public int MinimumSizeSelected
        {
            get
            {
                return minimumSizeSelected;
            }

            set
            {
                minimumSizeSelected = value;
                RaisePropertyChanged("MinimumSizeSelected");
            }
        }

        /// <summary>
        /// Gets the list of number of backdrop in the FileChosier
        /// </summary>
        public List<int> NumberBackdropChoices
        {
            // A new list is returned on every read. 1000 is the last choice, after 0 to 10.
            get { return new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 1000 }; }
        }

        /// <summary>
        /// Gets the number of backdrop for the file chosier
        /// </summary>
        public int NumberBackdropChoiceSelected
        {
            get
            {
                return numberBackdropChoiceSelected;
            }

            set
            {
                numberBackdropChoiceSelected = value;
                RaisePropertyChanged("NumberBackdropChoiceSelected");
            }
        }

        /// <summary>
        /// Gets the list of choices for the background
        /// </summary>
        public List<string> BackgroundDisplay
        {
            // The two background choices, as the strings stored in Config.Instance.Background. A
            // new list is built on every read.
            get { return new List<string> { "wmc", "grey" }; }
        }

        /// <summary>
        /// Gets the background selected
        /// </summary>
        public string BackgroundDisplaySelected
        {
            get
            {
                return backgroundDisplaySelected;
            }

            set
            {
                backgroundDisplaySelected = value;
                RaisePropertyChanged("BackgroundDisplaySelected");
            }
        }

        /// <summary>
        /// Gets the state of the geometry saving
        /// </summary>
        public bool IsSaveWindowGeometry
        {
            get
            {
                return isSaveWindowGeometry;
            }

            set
            {
                isSaveWindowGeometry = value;
                RaisePropertyChanged("IsSaveWindowGeometry");
            }
        }

        /// <summary>
        /// Gets the state of the colors in the tree
        /// </summary>
        public bool CanUseColorsInTheTree
        {
            get
            {
                return canUseColorsInTheTree;
            }

            set
            {
                canUseColorsInTheTree = value;
                RaisePropertyChanged("CanUseColorsInTheTree");
            }
        }

        /// <summary>
        /// Gets the state of movies renaming
        /// </summary>
        public bool EnableMoviesRenaming
        {
            get
            {
                return enableMoviesRenaming;
            }

            set
            {
                enableMoviesRenaming = value;
                RaisePropertyChanged("EnableMoviesRenaming");
            }
        }

        /// <summary>
        /// Gets the state of series renaming
        /// </summary>
        public bool EnableSeriesRenaming
        {
            get
            {
                return enableSeriesRenaming;
            }

            set
            {
                enableSeriesRenaming = value;
                RaisePropertyChanged("EnableSeriesRenaming");
            }
        }

        /// <summary>
        /// Gets the state of seasons renaming
        /// </summary>
        public bool EnableSeasonsRenaming
        {
            get
            {
                return enableSeasonsRenaming;
            }

            set
            {
                enableSeasonsRenaming = value;
                RaisePropertyChanged("EnableSeasonsRenaming");
            }
        }

        /// <summary>
        /// Gets the state of episodes renaming
        /// </summary>
        public bool EnableEpisodeRenaming
        {
            get
            {
                return enableEpisodeRenaming;
            }

            set
            {
                enableEpisodeRenaming = value;
                RaisePropertyChanged("EnableEpisodeRenaming");
            }
        }

        /// <summary>
        /// Gets the state of accents removing in direcories and files
        /// </summary>
        public bool RemoveAccentsFromCharacters
        {
            get
            {
                return removeAccentsFromCharacters;
            }
            set
            {
                removeAccentsFromCharacters = value;
                RaisePropertyChanged("RemoveAccentsFromCharacters");
            }
        }

        /// <summary>
        /// Gets the pattern for naming movies
        /// </summary>
        public string PatternMovies
        {
            get
            {
                return patternMovies;
            }

            set
            {
                patternMovies = value;
                RaisePropertyChanged("PatternMovies");
            }
        }

        /// <summary>
        /// Gets the pattern for naming series
        /// </summary>
        public string PatternSeries
        {
            get
            {
                return patternSeries;
            }

            set
            {
                patternSeries = value;
                RaisePropertyChanged("PatternSeries");
            }
        }

        /// <summary>
        /// Gets the pattern for naming seasons
        /// </summary>
        public string PatternSeason
        {
            get
            {
                return patternSeason;
            }

            set
            {
                patternSeason = value;
                RaisePropertyChanged("PatternSeason");
            }
        }

        /// <summary>
        /// Gets the pattern for naming episodes
        /// </summary>
        public string PatternEpisodes
        {
            get
            {
                return patternEpisodes;
            }

            set
            {
                patternEpisodes = value;
                RaisePropertyChanged("PatternEpisodes");
            }
        }

        #endregion

        #region Plugin managing
        #region Property reader
        /// <summary>
        /// Gets the Reader Options
        /// </summary>
        public ObservableCollection<AddInPropertyChecked> AddInReaderProperties
        {
            get
            {
                // ReaderAddInSelected uses this setter to swap in a fresh checklist. The IsChecked
                // values of these entries are read back on the next selection change or in
                // ConfirmCommand.
                return addinReaderPropertiesChecked;
            }

            set
            {
                addinReaderPropertiesChecked = value;
                RaisePropertyChanged("AddInReaderProperties");
            }
        }

        /// <summary>
        /// Gets command UpLocalCommand binded to button UpLocalButton
        /// </summary>
        public ICommand UpLocalCommand
        {
            get
            {
                // Moves the selected reader one place up by swapping Index values with the reader
                // above it, then rebuilds ReaderAddIns from the manager sorted by Index. Example:
                // the selected reader is at position 2 with Index 2 and its neighbour is at
                // position 1 with Index 1. After the swap the selected reader has Index 1 and the
                // neighbour has Index 2, and the new list shows them in that order. The command is
                // disabled at position 0, which keeps the - 1 lookup inside the list.
                return new RelayCommand(() =>
                {
                    // The selected reader changes first. LocalPluginSelectedIndex - 1 then picks
                    // the neighbour from the list as it stood before the rebuild.
                    this.ReaderAddInSelected.Index -= 1;
                    this.ReaderAddIns[this.LocalPluginSelectedIndex - 1].Index += 1;
                    this.ReaderAddIns = new ObservableCollection<AddInInformation>(AddInReaderManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.ReaderAddInSelected != null && this.LocalPluginSelectedIndex != 0);
            }
        }

        /// <summary>
        /// Gets command DownLocalCommand binded to DownLocalButton
        /// </summary>
        public ICommand DownLocalCommand
        {
            get
            {
                // Mirror of UpLocalCommand: the selected reader's Index goes up by one and the
                // reader below goes down by one. The command is disabled with no selection or at
                // the last position, Count - 1, so the + 1 lookup stays inside the list.
                return new RelayCommand(() =>
                {
                    this.ReaderAddInSelected.Index += 1;
                    this.ReaderAddIns[this.LocalPluginSelectedIndex + 1].Index -= 1;
                    this.ReaderAddIns = new ObservableCollection<AddInInformation>(AddInReaderManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.ReaderAddInSelected != null && this.LocalPluginSelectedIndex != this.ReaderAddIns.Count - 1);
            }
        }

        /// <summary>
        /// Gets command OptionLocalCommand binded to buttonOptionLocalButton
        /// </summary>
        public ICommand OptionLocalCommand
        {
            get
            {
                // Hands the selected reader to the manager's ShowOption. The command is disabled
                // while nothing is selected, which matches the disabled image from
                // LocalOptionImage.
                return new RelayCommand(() =>
                {
                    AddInReaderManager.Current.ShowOption(this.ReaderAddInSelected);
                },
                    () => this.ReaderAddInSelected != null);
            }
        }

        /// <summary>
        /// Gets the reader AddIns List
        /// </summary>
        public ObservableCollection<AddInInformation> ReaderAddIns
        {
            get
            {
                return readerAddIns;
            }

            set
            {
                readerAddIns = value;
                RaisePropertyChanged("ReaderAddIns");
            }
        }

        /// <summary>
        /// Gets the Reader AddIns slected in the list
        /// </summary>
        public AddInInformation ReaderAddInSelected
        {
            get
            {
                return readerAddInSelected;
            }

            set
            {
                // This runs before the field changes because AddInReaderProperties still holds the
                // old reader's checklist. Its checked names replace that reader's
                // RetrieveProperty. Assigning the same reader again also saves and rebuilds the
                // checklist.
                if (readerAddInSelected != null)
                {
                    //save his properties, saving properties of the previous selected reader
                    var properties = new List<AddInProperty>();
                    foreach (var tmpProp in AddInReaderProperties)
                    {
                        if (tmpProp.IsChecked)
                        {
                            properties.Add(tmpProp.Name);
                        }
                    }
                    readerAddInSelected.RetrieveProperty = properties;
                }
                readerAddInSelected = value;

                //change list of properties of the new selected reader
                AddInReaderProperties = new ObservableCollection<AddInPropertyChecked>();
                // Builds one entry for each AddInProperty name and checks it when the new reader's
                // RetrieveProperty contains it. For example, if RetrieveProperty holds two of the
                // names, exactly those two entries start checked. With a null selection every
                // entry starts unchecked.
                foreach (var propName in Enum.GetNames(typeof(AddInProperty)))
                {
                    var property = new AddInPropertyChecked();
                    property.Name = (AddInProperty)Enum.Parse(typeof(AddInProperty), propName);
                    if (readerAddInSelected != null && readerAddInSelected.RetrieveProperty.Contains((AddInProperty)Enum.Parse(typeof(AddInProperty), propName)))
                    {
                        property.IsChecked = true;
                    }
                    AddInReaderProperties.Add(property);
                }
                // LocalOptionImage depends on the selection, so it is notified here along with the
                // selection itself.
                RaisePropertyChanged("LocalOptionImage");
                RaisePropertyChanged("ReaderAddInSelected");
            }
        }

        /// <summary>
        /// Gets the SelectedIndex of ReaderAddIns list
        /// </summary>
        public int LocalPluginSelectedIndex
        {
            get
            {
                return localPluginSelectedIndex;
            }
            set
            {
                localPluginSelectedIndex = value;
                RaisePropertyChanged("LocalPluginSelectedIndex");
            }
        }

        /// <summary>
        /// Gets the image displayed in Option Button
        /// </summary>
        public string LocalOptionImage
        {
            get
            {
                // The enabled icon path is returned only while a reader is selected.
                if (this.ReaderAddInSelected != null)
                {
                    return "Images/Config.png";
                }
                return "Images/ConfigDisabled.png";
            }
        }
        #endregion

        #region Property provider
        /// <summary>
        /// Gets the Provider Options
        /// </summary>
        public ObservableCollection<AddInPropertyChecked> AddInProviderProperties
        {
            get
            {
                return addinProviderPropertiesChecked;
            }
            set
            {
                addinProviderPropertiesChecked = value;
                RaisePropertyChanged("AddInProviderProperties");
            }
        }

        /// <summary>
        /// Gets command UpProviderCommand binded to button UpProviderButton
        /// </summary>
        public ICommand UpProviderCommand
        {
            get
            {
                // The same swap as UpLocalCommand, on the provider list. The selected provider's
                // Index drops by one, the provider above gains one, and ProviderAddIns is rebuilt
                // sorted by Index. The can-execute test keeps ProviderPluginSelectedIndex - 1 from
                // going below zero.
                return new RelayCommand(() =>
                {
                    this.ProviderAddInSelected.Index -= 1;
                    this.ProviderAddIns[this.ProviderPluginSelectedIndex - 1].Index += 1;
                    this.ProviderAddIns = new ObservableCollection<AddInInformation>(AddInProviderManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.ProviderAddInSelected != null && this.ProviderPluginSelectedIndex != 0);
            }
        }

        /// <summary>
        /// Gets command DownProvider binded to DownProviderButton
        /// </summary>
        public ICommand DownProviderCommand
        {
            get
            {
                // Moves the selected provider down one place. The command is disabled at the last
                // position so that ProviderPluginSelectedIndex + 1 stays within ProviderAddIns.
                return new RelayCommand(() =>
                {
                    this.ProviderAddInSelected.Index += 1;
                    this.ProviderAddIns[this.ProviderPluginSelectedIndex + 1].Index -= 1;
                    this.ProviderAddIns = new ObservableCollection<AddInInformation>(AddInProviderManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.ProviderAddInSelected != null && this.ProviderPluginSelectedIndex != this.ProviderAddIns.Count - 1);
            }
        }

        /// <summary>
        /// Gets command OptionProviderCommand binded to buttonOptionProviderButton
        /// </summary>
        public ICommand OptionProviderCommand
        {
            get
            {
                // Opens the selected provider's options through its manager. The command is
                // disabled without a selection.
                return new RelayCommand(() =>
                {
                    AddInProviderManager.Current.ShowOption(this.ProviderAddInSelected);
                },
                    () => this.ProviderAddInSelected != null);
            }
        }

        /// <summary>
        /// Gets the provider AddIns List
        /// </summary>
        public ObservableCollection<AddInInformation> ProviderAddIns
        {
            get
            {
                return providerAddIns;
            }

            set
            {
                providerAddIns = value;
                RaisePropertyChanged("ProviderAddIns");
            }
        }

        /// <summary>
        /// Gets the Provider AddIns slected in the list
        /// </summary>
        public AddInInformation ProviderAddInSelected
        {
            get
            {
                return providerAddInSelected;
            }

            set
            {
                // Stores the previous provider's checked properties before the field is
                // overwritten, because at this point the checklist still belongs to that provider.
                if (providerAddInSelected != null)
                {
                    //save his properties, saving properties of the previous selected provider
                    var properties = new List<AddInProperty>();
                    foreach (var tmpProp in AddInProviderProperties)
                    {
                        if (tmpProp.IsChecked)
                        {
                            properties.Add(tmpProp.Name);
                        }
                    }
                    providerAddInSelected.RetrieveProperty = properties;
                }
                providerAddInSelected = value;

                //change list of properties of the new selected provider
                AddInProviderProperties = new ObservableCollection<AddInPropertyChecked>();
                // Rebuilds the provider checklist from every AddInProperty name, pre-checking
                // those in the new provider's RetrieveProperty. A null selection leaves every
                // entry unchecked.
                foreach (var propName in Enum.GetNames(typeof(AddInProperty)))
                {
                    var property = new AddInPropertyChecked();
                    property.Name = (AddInProperty)Enum.Parse(typeof(AddInProperty), propName);
                    if (providerAddInSelected != null && providerAddInSelected.RetrieveProperty.Contains((AddInProperty)Enum.Parse(typeof(AddInProperty), propName)))
                    {
                        property.IsChecked = true;
                    }
                    AddInProviderProperties.Add(property);
                }
                // ProviderOptionImage changes with the selection and is notified here.
                RaisePropertyChanged("ProviderOptionImage");
                RaisePropertyChanged("ProviderAddInSelected");
            }
        }

        /// <summary>
        /// Gets the SelectedIndex of Provider's AddIns list
        /// </summary>
        public int ProviderPluginSelectedIndex
        {
            get
            {
                return providerPluginSelectedIndex;
            }
            set
            {
                providerPluginSelectedIndex = value;
                RaisePropertyChanged("ProviderPluginSelectedIndex");
            }
        }

        /// <summary>
        /// Gets the image displayed in Option Button
        /// </summary>
        public string ProviderOptionImage
        {
            get
            {
                if (this.ProviderAddInSelected != null)
                {
                    return "Images/Config.png";
                }
                return "Images/ConfigDisabled.png";
            }
        }
        #endregion

        #region Property saver
        /// <summary>
        /// Gets the Saver Options
        /// </summary>
        public ObservableCollection<AddInPropertyChecked> AddInSaverProperties
        {
            get
            {
                return addinSaverPropertiesChecked;
            }
            set
            {
                addinSaverPropertiesChecked = value;
                RaisePropertyChanged("AddInSaverProperties");
            }
        }

        /// <summary>
        /// Gets command UpSaverCommand binded to button UpSaverButton
        /// </summary>
        public ICommand UpSaverCommand
        {
            get
            {
                // The saver version of the up move. It reads SaverAddInSelectedIndex, which is
                // backed by saverPluginSelectedIndex. Its can-execute test checks the field
                // saverAddInSelected, which the property returns unchanged.
                return new RelayCommand(() =>
                {
                    this.SaverAddInSelected.Index -= 1;
                    this.SaverAddIns[this.SaverAddInSelectedIndex - 1].Index += 1;
                    this.SaverAddIns = new ObservableCollection<AddInInformation>(AddInSaverManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.saverAddInSelected != null && this.SaverAddInSelectedIndex != 0);
            }
        }

        /// <summary>
        /// Gets command DownSaverCommand binded to DownSaverButton
        /// </summary>
        public ICommand DownSaverCommand
        {
            get
            {
                // Moves the selected saver down one place by exchanging Index values with the
                // saver below, then rebuilds SaverAddIns from AddInSaverManager sorted by Index.
                return new RelayCommand(() =>
                {
                    this.SaverAddInSelected.Index += 1;
                    this.SaverAddIns[this.SaverAddInSelectedIndex + 1].Index -= 1;
                    this.SaverAddIns = new ObservableCollection<AddInInformation>(AddInSaverManager.Current.AddIns.OrderBy(a => a.Index));
                },
                        () => this.SaverAddInSelected != null && this.SaverAddInSelectedIndex != this.saverAddIns.Count - 1);
            }
        }

        /// <summary>
        /// Gets command OptionSaverCommand binded to buttonOptionSaverButton
        /// </summary>
        public ICommand OptionSaverCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    AddInSaverManager.Current.ShowOption(this.SaverAddInSelected);
                },
                        () => this.SaverAddInSelected != null);
            }
        }

        /// <summary>
        /// Gets the saver AddIns List
        /// </summary>
        public ObservableCollection<AddInInformation> SaverAddIns
        {
            get
            {
                return saverAddIns;
            }

            set
            {
                saverAddIns = value;
                RaisePropertyChanged("SaverAddIns");
            }
        }

        /// <summary>
        /// Gets the saver AddIns slected in the list
        /// </summary>
        public AddInInformation SaverAddInSelected
        {
            get
            {
                return saverAddInSelected;
            }

            set
            {
                // Saves the outgoing saver's checked properties into its RetrieveProperty first.
                // The checklist is then rebuilt for the incoming saver.
                if (saverAddInSelected != null)
                {
                    //save his properties, saving properties of the previous selected saver
                    var properties = new List<AddInProperty>();
                    foreach (var tmpProp in AddInSaverProperties)
                    {
                        if (tmpProp.IsChecked)
                        {
                            properties.Add(tmpProp.Name);
                        }
                    }
                    saverAddInSelected.RetrieveProperty = properties;
                }
                saverAddInSelected = value;

                //change list of properties of the new selected saver
                AddInSaverProperties = new ObservableCollection<AddInPropertyChecked>();
                // The same rebuild as for readers and providers: one entry per AddInProperty name,
                // checked when the new saver's RetrieveProperty contains it.
                foreach (var propName in Enum.GetNames(typeof(AddInProperty)))
                {
                    var property = new AddInPropertyChecked();
                    property.Name = (AddInProperty)Enum.Parse(typeof(AddInProperty), propName);
                    if (saverAddInSelected != null && saverAddInSelected.RetrieveProperty.Contains((AddInProperty)Enum.Parse(typeof(AddInProperty), propName)))
                    {
                        property.IsChecked = true;
                    }
                    AddInSaverProperties.Add(property);
                }
                // Here the selection is notified before SaverOptionImage. Both change together.
                RaisePropertyChanged("SaverAddInSelected");
                RaisePropertyChanged("SaverOptionImage");
            }
        }

        /// <summary>
        /// Gets the SelectedIndex of Saver's AddIns list
        /// </summary>
        public int SaverAddInSelectedIndex
        {
            get
            {
                // This property reads and writes saverPluginSelectedIndex.
                return saverPluginSelectedIndex;
            }
            set
            {
                saverPluginSelectedIndex = value;
                RaisePropertyChanged("SaverAddInSelectedIndex");
            }
        }

        /// <summary>
        /// Gets the image displayed in Option Button
        /// </summary>
        public string SaverOptionImage
        {
            get
            {
                if (this.SaverAddInSelected != null)
                {
                    return "Images/Config.png";
                }
                return "Images/ConfigDisabled.png";
            }
        }
        #endregion

        #endregion

        #region Final section

        /// <summary>
        /// Gets the value determining if the user need to rebuild database for some reason
        /// </summary>
        public bool CanRebuild
        {
            // Starts false. Because the setter is private, only this class sets it, and the three
            // folder commands set it only to true. It raises no change notification.
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the Window
        /// </summary>
        public string NameWindow
        {
            // Looked up through Kernel.Instance.GetString on every read.
            get { return Kernel.Instance.GetString("SettingsMW"); }
        }

        /// <summary>
        /// Gets command ConfirmCommand binded to ConfirmButton
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // Copies each edited value back to Config.Instance. RootFolders receives a
                        // new List from ToList, so later edits to Folders do not reach it.
                        Config.Instance.RootFolders = this.Folders.ToList();
                        Config.Instance.EnableTraceLogging = this.IsActivateDebug;
                        Config.Instance.AddMissingData = this.IsOnlyAddMissingData;
                        Config.Instance.FilmExtension = this.FilmExtension;
                        Config.Instance.MinBackdropWidth = this.MinimumSizeSelected;
                        Config.Instance.MaxBdSaved = this.NumberBackdropChoiceSelected;
                        Config.Instance.Background = this.BackgroundDisplaySelected;
                        Config.Instance.FullscreenMode = this.IsSaveWindowGeometry;
                        Config.Instance.UseTreeColor = this.CanUseColorsInTheTree;
                        Config.Instance.RenameEpisodes = this.EnableEpisodeRenaming;
                        Config.Instance.RenameMovies = this.EnableMoviesRenaming;
                        Config.Instance.RenameSeasons = this.EnableSeasonsRenaming;
                        Config.Instance.RenameSeries = this.EnableSeriesRenaming;
                        Config.Instance.RemoveAccents = this.RemoveAccentsFromCharacters;
                        Config.Instance.EpisodePattern = this.PatternEpisodes;
                        Config.Instance.MoviePattern = this.PatternMovies;
                        Config.Instance.SeasonPattern = this.PatternSeason;
                        Config.Instance.SeriesPattern = this.PatternSeries;
                        Config.Instance.useProxy = this.UseProxy;
                        Config.Instance.VlcPath = this.VlcPath;
                        Config.Instance.TraceLevel = this.SelectedTraceLevel;
                        Config.Instance.UseGenreMapping = this.UseGenreMapping;
                        
                        // Applies the trace level to the running tracer at once. Enum.Parse throws
                        // if SelectedTraceLevel is null or not a TracerLevel name. In that case
                        // none of the add-in configurations below are saved and no CloseMessage is
                        // sent.
                        Tracer.TracerInstance.Level = (TracerLevel)Enum.Parse(typeof(TracerLevel), this.SelectedTraceLevel);

                        //end of saver options, save his properties, may not have been saved in select changed event
                        if (this.saverAddInSelected != null)
                        {
                            // The selected saver's checklist is written into RetrieveProperty only
                            // when the selection changes, so the latest edits are stored here
                            // before SaveAllConfiguration runs.
                            var saverProperties = new List<AddInProperty>();
                            foreach (var tmpProp in AddInSaverProperties)
                            {
                                if (tmpProp.IsChecked)
                                {
                                    saverProperties.Add(tmpProp.Name);
                                }
                            }
                            saverAddInSelected.RetrieveProperty = saverProperties;
                        }
                        // Each manager saves only after its selected add-in's properties have been
                        // stored, so the order of steps within each block matters.
                        AddInSaverManager.Current.SaveAllConfiguration();

                        //end of provider options, save his properties, may not have been saved in select changed event
                        if (this.providerAddInSelected != null)
                        {
                            // The same step for the provider that is selected when the window is
                            // confirmed.
                            var providerProperties = new List<AddInProperty>();
                            foreach (var tmpProp in AddInProviderProperties)
                            {
                                if (tmpProp.IsChecked)
                                {
                                    providerProperties.Add(tmpProp.Name);
                                }
                            }
                            providerAddInSelected.RetrieveProperty = providerProperties;
                        }
                        AddInProviderManager.Current.SaveAllConfiguration();

                        //end of reading options, save his properties, may not have been saved in select changed event
                        if (this.readerAddInSelected != null)
                        {
                            // The same step for the selected reader, done before
                            // AddInReaderManager saves.
                            var readerProperties = new List<AddInProperty>();
                            foreach (var tmpProp in AddInReaderProperties)
                            {
                                if (tmpProp.IsChecked)
                                {
                                    readerProperties.Add(tmpProp.Name);
                                }
                            }
                            readerAddInSelected.RetrieveProperty = readerProperties;
                        }
                        AddInReaderManager.Current.SaveAllConfiguration();

                        // The window is closed through the messenger only after all three managers
                        // have saved.
                        Messenger.Default.Send(new CloseMessage { WindowToClose = WindowType.SettingsWindow });
                    });
            }
        }

        /// <summary>
        /// Gets command CancelCommand binded to CancelButton
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Reloading from the configuration files drops in-memory changes to the add-ins'
                // Index order and RetrieveProperty lists. The plain settings need no reload
                // because only ConfirmCommand writes them to Config.Instance. CanRebuild keeps
                // whatever value the folder commands gave it.
                return new RelayCommand(() =>
                    {
                        //Cancel all changes made to addin configuration
                        AddInSaverManager.Current.LoadAllConfigurationFileAddIn();
                        AddInProviderManager.Current.LoadAllConfigurationFileAddIn();
                        AddInReaderManager.Current.LoadAllConfigurationFileAddIn();

                        // Closes the window with the same message that ConfirmCommand sends.
                        Messenger.Default.Send(new CloseMessage { WindowToClose = WindowType.SettingsWindow });
                    });
            }
        }


        /// <summary>
        /// Gets the visibility of the progressbar in the page
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get
            {
                return progressBarVisibility;
            }
            set
            {
                // The setter raises the change notification so that a bound progress bar picks up
                // the new value.
                progressBarVisibility = value;
                RaisePropertyChanged("ProgressBarVisibility");
            }
        }
        #endregion

        #endregion

    }
}

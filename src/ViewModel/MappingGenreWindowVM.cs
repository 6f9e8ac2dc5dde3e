/*
 * Lets the user edit the genre mapping table and apply it to the session's videos. The constructor
 * copies the table's mappings into a sorted working list and builds both commands. Save checks
 * every mapping first, then writes the list back into GenresMappingManager.mappingTable, persists
 * it and asks the window to close. Sync re-saves each video element in the session's flat list
 * inside a modal WaitingWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Engine;
using mveEngine;
using System.Windows;
using MetaVideoEditorEvolved.Messages;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;

namespace MetaVideoEditorEvolved.ViewModel
{
    public class MappingGenreWindowVM : ViewModelBase
    {
        private List<GenresMappingGenreMapping> genresMapping;
        public List<GenresMappingGenreMapping> GenresMapping
        {
            get
            {
                return genresMapping;
            }
            set
            {
                genresMapping = value;
                RaisePropertyChanged("GenresMapping");
            }
        }

        public MappingGenreWindowVM()
        {
            // Sorting by Original only orders this working list; the table keeps its own array
            // until Save replaces it.
            genresMapping = GenresMappingManager.mappingTable.GenreMapping.OrderBy(g => g.Original).ToList();
            saveCommand = new RelayCommand(() => {
                var rule = new ValidationRules.MappingGenreValidation();
                // A single invalid mapping blocks the whole save, and nothing is written; the rule
                // is given the invariant culture.
                bool errors = GenresMapping.Where(mapping => rule.Validate(mapping, System.Globalization.CultureInfo.InvariantCulture).IsValid == false).Any();
                if (errors)
                {
                    MessageBox.Show("Il y a des erreurs, veuillez corriger", "MVEE", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // The table array is replaced before SaveMappingTable persists it, and the close
                // message goes out only after the save.
                GenresMappingManager.mappingTable.GenreMapping = GenresMapping.ToArray();
                GenresMappingManager.SaveMappingTable();
                Messenger.Default.Send(new CloseMessage() { WindowToClose = WindowType.GenreMappingWindow });
            });

            // Entries in the flat list that are not VideoMediaElement are skipped; each video is
            // saved through one shared KernelHelper.
            Action syncAction = () =>
            {
                KernelHelper kernelHelper = new KernelHelper();
                foreach (var mediaItemBase in KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems)
                {
                    VideoMediaElement video = mediaItemBase as VideoMediaElement;
                    if (video != null)
                    {
                        kernelHelper.SaveItem(video);
                    }
                }
            };
            syncGenresCommand = new RelayCommand(() =>
            {
                var waitingWindow = new WaitingWindow(syncAction,
                    KernelSessionManager.SessionInstance.RealKernel.GetString("SynchronizingGenres"));

                waitingWindow.ShowDialog();
            });
        }
        private RelayCommand syncGenresCommand;
        public RelayCommand SyncGenresCommand
        {
            get
            {
                return syncGenresCommand;
            }
            set
            {
                syncGenresCommand = value;
                RaisePropertyChanged("SyncGenresCommand");
            }
        }

        public List<string> VideoTypes
        {
            get
            {
                // A new list of fixed, unlocalized labels is built on each read.
                return new List<string>() { "All", "Movie", "Series" };
            }
        }

        RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                return saveCommand;
            }
            set
            {
                saveCommand = value;
                RaisePropertyChanged("SaveCommand");
            }
        }

    }
}

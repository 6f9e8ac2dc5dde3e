/*
 * Drives a manual metadata search for one video element. The constructor seeds the search text
 * with the video's title and runs a first provider search at once in a modal WaitingWindow. The
 * user can search again or pick results: the confirm command fetches every checked result, while
 * UpdateItemSelected fetches only the selected one. Either path merges the fetch into the matching
 * engine item and syncs it back. It then copies the result into the UI entity on the UI dispatcher
 * and flags it as changed. ManualSearchResultItem pairs each provider result with its check state
 * and a poster.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.ObjectModel;
using mveEngine;
using MetaVideoEditorEvolved.Messages;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MetaVideoEditorEvolved.UI.Entity;
using MetaVideoEditorEvolved.UI.Helper;
using System.ComponentModel;
using MetaVideoEditorEvolved.Entity;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.Helper;

namespace MetaVideoEditorEvolved.ViewModel
{
    public class SearchVM : ViewModelBase
    {
        private string titleSearch;
        private ObservableCollection<ManualSearchResultItem> searchResults = new ObservableCollection<ManualSearchResultItem>();
        private KernelHelper kernelHelper = new KernelHelper();
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        private VideoMediaElement currentItem;
        private ManualSearchResultItem searchResultSelected;

        public SearchVM(VideoMediaElement item)
        {
            currentItem = item;
            // The search box starts from the video's current title.
            TitleSearch = item.Title;
            SearchCommand = new RelayCommand(() =>
            {
                SearchMedia();
            }, () =>
            {
                 // Searching is disabled while the title text is null or empty.
                 return !string.IsNullOrEmpty(TitleSearch);
            }
                              );
            // Builds criteria from the typed title and the video's entity type, then replaces
            // SearchResults with a fresh collection of unchecked results.
            Action searchAction = () =>
            {
                mveEngine.Item criteria = new mveEngine.Item() { Title = TitleSearch };
                if (item is VideoMediaElement)
                {
                    criteria.Type = EntityUiHelper.RetrieveEntityType(item);
                }
                var possibleItems = ProvidersUtil.FindPossible(criteria);
                SearchResults = new ObservableCollection<ManualSearchResultItem>(possibleItems.Select(i => new ManualSearchResultItem { ResultItem = i, IsChecked = false }));
            };

            // The first search runs here, before ConfirmResultCommand is assigned; the constructor
            // returns only after this modal window closes.
            var waitingWindow = new WaitingWindow(searchAction, string.Empty);
            waitingWindow.ShowDialog();

            ConfirmResultCommand = new RelayCommand(() =>
                {
                    // All checked results are fetched together and merged into the engine item
                    // whose Id equals the video's Id as a string; First throws if none matches.
                    var listChecked = SearchResults.Where(res => res.IsChecked).Select(res => res.ResultItem).ToList();
                    var fetched = ProvidersUtil.MultiFetch(listChecked);
                    var oldItem = KernelSessionManager.SessionInstance.RealKernel.ItemCollection.ItemsList.First(media => media.Id == item.Id.ToString());
                    var newItem = mveEngine.Helper.UpdateItem(oldItem, fetched);
                    kernelHelper.SyncItemToEngine(newItem);
                    // The copy and flags go through the UI dispatcher; HasChanged set here is what
                    // MultiAutoSearchVM checks after the dialog closes to mark Success.
                    DispatcherHelper.UIDispatcher.Invoke(new Action(()=>
                        {
                            newItem.CopyToMediaUiEntity(currentItem);
                            currentItem.IsCheckedForUpdate = true;
                            currentItem.HasChanged = true;
                        }));
                    Messenger.Default.Send(new CloseMessage { WindowToClose = WindowType.Search });
                }
                                     ,
                () =>
                        {
                            // Confirm stays disabled until at least one result is checked.
                            return SearchResults.Where(i => i.IsChecked).Any();
                        });

        }

        /// <summary>
        /// Same fetch, merge, sync and copy as the confirm command, but for the single
        /// SearchResultSelected, which must be set before the call.
        /// </summary>
        public void UpdateItemSelected()
        {
            var waitingWindow = new WaitingWindow(() => {
                    var fetched = ProvidersUtil.Fetch(searchResultSelected.ResultItem);
                    var oldItem = KernelSessionManager.SessionInstance.RealKernel.ItemCollection.ItemsList.First(media => media.Id == currentItem.Id.ToString());
                    var newItem = mveEngine.Helper.UpdateItem(oldItem, fetched);
                    kernelHelper.SyncItemToEngine(newItem);
                    DispatcherHelper.UIDispatcher.Invoke(new Action(()=>
                        {
                            newItem.CopyToMediaUiEntity(currentItem);
                            currentItem.IsCheckedForUpdate = true;
                            currentItem.HasChanged = true;
                        }));
                },string.Empty);
                waitingWindow.ShowDialog();
        }

        public string TitleSearch
        {
            get
            {
                return titleSearch;
            }
            set
            {
                titleSearch = value;
                RaisePropertyChanged("TitleSearch");
            }
        }

        public ObservableCollection<ManualSearchResultItem> SearchResults
        {
            get
            {
                return searchResults;
            }
            set
            {
                searchResults = value;
                RaisePropertyChanged("SearchResults");
            }
        }

        public ManualSearchResultItem SearchResultSelected
        {
            get
            {
                return searchResultSelected;
            }
            set
            {
                searchResultSelected = value;
                RaisePropertyChanged("SearchResultSelected");
            }
        }

        public string TitleWindow
        {
            get
            {
                return Kernel.Instance.GetString("SearchTitle");
            }
        }

        public ICommand SearchCommand { get; private set; }
        public ICommand ConfirmResultCommand { get; private set; }

        /// <summary>
        /// Repeats the constructor's search with the current TitleSearch; assigning a new
        /// collection raises the SearchResults notice so the list rebinds.
        /// </summary>
        public void SearchMedia()
        {
            var waitingWindowSearch = new WaitingWindow(() =>
            {
                mveEngine.Item criteria = new mveEngine.Item() { Title = TitleSearch };
                if (currentItem is VideoMediaElement)
                {
                    criteria.Type = EntityUiHelper.RetrieveEntityType(currentItem);
                }
                var possibleItems = ProvidersUtil.FindPossible(criteria);
                SearchResults = new ObservableCollection<ManualSearchResultItem>(possibleItems.Select(i => new ManualSearchResultItem { ResultItem = i, IsChecked = false }));
            }, string.Empty);
            waitingWindowSearch.ShowDialog();
        }
    }

    public class ManualSearchResultItem
    {
        /// <summary>
        /// A new poster is built from the result's primary image on each read, so ResultItem must
        /// be set first.
        /// </summary>
        public PosterMediaItem Poster
        {
            get
            {
                return new PosterMediaItem() { Image = ResultItem.PrimaryImage.Image };
            }
        }
        public Item ResultItem { get; set; }
        public bool IsChecked { get; set; }
    }
}

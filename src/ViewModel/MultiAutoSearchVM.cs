/*
 * Runs an automatic search or a save over a batch of videos on a BackgroundWorker and shows
 * per-video status and progress. The constructor keeps only the video elements, wires the worker
 * and starts it at once, so no start call is needed. DoWork handles one video at a time and
 * reports each result. ProgressChanged applies the result to the UI entity, sets its status, sends
 * MediaItemChanged and advances the counter. The isSaveAction flag chooses the mode for the
 * worker, the progress handler and the double-click command alike. Closing the window only
 * requests cancellation, and RunWorkerCompleted sets IsComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight;
using MetaVideoEditorEvolved.UI.Entity;
using System.Collections.ObjectModel;
using mveEngine;
using MetaVideoEditorEvolved.Entity;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using System.Windows.Input;
using MetaVideoEditorEvolved.Messages;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.UI;

namespace MetaVideoEditorEvolved.ViewModel
{
    public class MultiAutoSearchVM : ViewModelBase
    {
        private ObservableCollection<MultiAutoSearchItem> items;
        public MultiAutoSearchVM(List<MediaItemBaseEntity> items,bool isSaveAction)
        {
            IsComplete = false;
            // Non-video entries are dropped, so with 10 inputs of which 7 are videos, Items holds
            // 7 and the progress maximum is 7.
            this.items = new ObservableCollection<MultiAutoSearchItem>((from it in items
                                                                        where it is VideoMediaElement
                                                                        select new MultiAutoSearchItem
                                                                            {
                                                                                Status = ActionStatus.Uknown,
                                                                                Item = it as VideoMediaElement
                                                                            }).ToList());

            ProgressBarMaximum = Items.Count;

           bwAutoSearch = new BackgroundWorker();
           bwAutoSearch.WorkerSupportsCancellation = true;
            bwAutoSearch.WorkerReportsProgress = true;
            // Raised once DoWork returns, whether every video ran or cancellation broke the loop
            // early.
            bwAutoSearch.RunWorkerCompleted += (o1, args1) =>
                {
                    IsComplete = true;
                };
            // BackgroundWorker raises this through the synchronization context captured by
            // RunWorkerAsync, so UI entities are updated here rather than in DoWork.
            bwAutoSearch.ProgressChanged += (o, args) =>
                {
                    object[] failure = args.UserState as object[];
                    if (failure != null && failure[1] is Exception)
                    {
                        // A video that failed in DoWork is marked as an error.
                        (failure[0] as MultiAutoSearchItem).Status = ActionStatus.Error;
                    }
                    else if (!isSaveAction)
                    {
                        // Search mode: the payload is the element and the engine Item; after
                        // copying, a video whose HasChanged is still false is marked Error,
                        // otherwise Success.
                        object[] Arguments = args.UserState as object[];
                        var multiItem = Arguments[0] as MultiAutoSearchItem;
                        var itemProgressed = Arguments[1] as Item;
                        itemProgressed.CopyToMediaUiEntity(multiItem.Item);
                        if (!multiItem.Item.HasChanged)
                        {
                            multiItem.Status = ActionStatus.Error;
                        }
                        else
                        {
                            multiItem.Status = ActionStatus.Success;
                        }
                        Messenger.Default.Send(new MediaItemChanged(multiItem));
                    }
                    else
                    {
                        // Save mode: the payload is the element itself, and the engine item with
                        // the same Id is copied back so the UI entity shows what was saved.
                        var element = args.UserState as MultiAutoSearchItem;
                        element.Status = ActionStatus.Success;
                        var itemChanged = KernelSessionManager.SessionInstance.RealKernel.ItemCollection.ItemsList.First(i => i.Id == element.Item.Id.ToString());
                        itemChanged.CopyToMediaUiEntity(element.Item);
                        Messenger.Default.Send(new MediaItemChanged(element));
                    }
                    // Counted once per reported video, success or failure, so 3 videos done out of
                    // 7 shows "3/7".
                    ProgressBarValue += 1;
              };
            bwAutoSearch.DoWork += (s, e) =>
            {
                foreach (MultiAutoSearchItem element in Items)
                {
                    // Cancellation is checked only between videos; a search or save already under
                    // way finishes first.
                    if (bwAutoSearch.CancellationPending)
                    {
                        break;
                    }
                    try
                    {
                        if (!isSaveAction)
                        {
                            // Each CreateKernelHelper call returns a separate helper for the
                            // search and the sync; DataState is set on the UI entity before the
                            // progress report.
                            var searchEngineItem = CreateKernelHelper().AutoSearchMediaItem(element.Item);
                            CreateKernelHelper().SyncItemToEngine(searchEngineItem);
                            element.Item.DataState = searchEngineItem.DataState;
                            bwAutoSearch.ReportProgress(0, new object[] { element, searchEngineItem });
                        }
                        else
                        {
                            // First throws when no engine item has the matching string Id; the
                            // catch below then marks only this video as failed.
                            var itemChanged = KernelSessionManager.SessionInstance.RealKernel.ItemCollection.ItemsList.First(i => i.Id == element.Item.Id.ToString());
                            // Only posters flagged IsDirty are copied, and each needs an engine
                            // image with the same Image value or First throws.
                            var postersDirty = element.Item.Posters.Where(p => p.IsDirty == true);
                            foreach (var poster in postersDirty)
                            {
                                itemChanged.ImagesPaths.First(p => p.Image == poster.Image).Checked = poster.Checked;
                            }
                            CreateKernelHelper().SaveItem(element.Item);
                            bwAutoSearch.ReportProgress(0, element);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A video that fails is traced and reported with its error; the batch goes
                        // on with the next video.
                        Tracer.TracerInstance.TraceError("Error in the automatic search or save of " + element.Item.Title, ex);
                        bwAutoSearch.ReportProgress(0, new object[] { element, ex });
                    }
                }
            };
            CloseCommand = new RelayCommand(() => Messenger.Default.Send(new CloseMessage { WindowToClose = WindowType.MultiAutoSearch }));
            DoubleClickListBox = new RelayCommand(() =>
                {
                    // Opens the manual search dialog modally for the selected video; its status
                    // becomes Success only if the dialog left HasChanged true.
                    Search search = new Search { DataContext = new SearchVM(SelectedItem.Item) };
                    search.ShowDialog();
                    if (SelectedItem.Item.HasChanged == true)
                    {
                        SelectedItem.Status = ActionStatus.Success;
                    }
                },()=>
                    {
                        // Disabled in save mode and while nothing is selected.
                        return !isSaveAction && SelectedItem != null;
                    });
            ClosingCommand = new RelayCommand(() =>
                {
                    if (bwAutoSearch != null)
                    {
                        bwAutoSearch.CancelAsync();
                    }
                });
            bwAutoSearch.RunWorkerAsync();
        }

        public ICommand DoubleClickListBox { get; set; }

        /// <summary>
        /// Virtual so a subclass can supply another IKernelHelper; this version returns a new
        /// KernelHelper on each call.
        /// </summary>
        protected virtual IKernelHelper CreateKernelHelper()
        {
            return new KernelHelper();
        }

        /// <summary>
        /// Derived text such as "3/7"; both progress setters raise its change notice so the label
        /// follows the bar.
        /// </summary>
        public string ProgressValue
        {
            get
            {
                return string.Format("{0}/{1}",ProgressBarValue,ProgressBarMaximum);
            }
        }

        private bool isComplete;
        public bool IsComplete
        {
            get
            {
                return isComplete;
            }
            set
            {
                isComplete = value;
                RaisePropertyChanged("IsComplete");
            }
        }
        private int progressBarValue;
        public int ProgressBarValue
        {
            get
            {
                return progressBarValue;
            }
            set
            {
                progressBarValue = value;
                RaisePropertyChanged("ProgressBarValue");
                RaisePropertyChanged("ProgressValue");
            }
        }
        private int progressBarMaximum;
        public int ProgressBarMaximum
        {
            get
            {
                return progressBarMaximum;
            }
            set
            {
                progressBarMaximum = value;
                RaisePropertyChanged("ProgressBarMaximum");
                RaisePropertyChanged("ProgressValue");
            }
        }

        public ObservableCollection<MultiAutoSearchItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                RaisePropertyChanged("Items");
            }
        }

        MultiAutoSearchItem selectedItem;
        public MultiAutoSearchItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public string TitleWindow
        {
            get
            {
                return Kernel.Instance.GetString("MultiAutoSearchTitle");
            }
        }

        public ICommand ClosingCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        BackgroundWorker bwAutoSearch;
    }
}

/*
 * Runs the application's startup load, or a cache rebuild, on a BackgroundWorker and exposes its
 * progress to the splash window through bindable properties. Loaded starts the worker once.
 * worker_DoWork initializes or reloads the engine, walks every media item of the UI kernel, copies
 * cached or local data into it, and reports after each step. worker_ProgressChanged runs on the UI
 * thread that started the worker and turns those reports into Steps and StatusText. It is also
 * where UiKernel is assigned from the session, and the worker waits for that by polling.
 * worker_RunWorkerCompleted then sends messages to open the main window and close the splash, or
 * shows the error.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.Data;
using System.IO;
using MetaVideoEditorEvolved.Messages;
using MetaVideoEditorEvolved.UI;
using mveEngine;
using Tracer = MetaVideoEditorEvolved.Helper.Tracer;

namespace MetaVideoEditorEvolved.ViewModel
{
    /// <summary>
    /// This class is the loading part of the app
    /// </summary>
    public class SplashScreenVM : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Created once by Loaded. Because it is started on the UI thread, its ProgressChanged and
        /// RunWorkerCompleted handlers run there.
        /// </summary>
        private BackgroundWorker worker;
        private int steps;
        /// <summary>
        /// Matches the 0 to 100 percentages the worker reports; RunWorkerCompleted sets Steps to it
        /// on success.
        /// </summary>
        private int totalSteps = 100;
        private string statusText;
        /// <summary>
        /// Becomes true once worker_ProgressChanged has taken UiKernel from the session, so that
        /// assignment happens only once per cycle; the first-run path resets it to force a second
        /// assignment.
        /// </summary>
        private bool isDetailNeeded = false;
        private bool isRebuild = false;
        private int totalItemsCache;
        /// <summary>
        /// Counts item reports handled so far, capped by worker_ProgressChanged at the size of
        /// UiKernel.FlatListOfMediaItems.
        /// </summary>
        private int loadedItemCache;
        /// <summary>
        /// Used only to show the first-run configuration wizard from the worker thread.
        /// </summary>
        private Dispatcher dispatcher = new Dispatcher();
        #endregion

        #region Properties

        /// <summary>
        /// Command Launch After Loaded
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// Backup for kernel
        /// </summary>
        private MetaVideoEditorEvolved.UI.Entity.KernelEntity uiKernel =null;
        /// <summary>
        /// Token of Kernel UI Element for loading
        /// </summary>
        public UI.Entity.KernelEntity UiKernel
        {
            // Null until worker_ProgressChanged copies the session's KernelUiEntity into it;
            // worker_DoWork sleeps in 100 ms steps until it is non-null, which is how the worker
            // waits for the UI thread.
            get { return uiKernel; }
            set
            {
                uiKernel = value;
                RaisePropertyChanged("UiKernel");
            }
        }

        /// <summary>
        /// Return true if we want rebuild the cache
        /// </summary>
        public Boolean IsRebuild
        {
            // Chooses between the full startup load and the cache rebuild in DoWork,
            // ProgressChanged and RunWorkerCompleted.
            get { return isRebuild; }
            set
            {
                isRebuild = value;
                RaisePropertyChanged("IsRebuild");
            }
        }

        /// <summary>
        /// Return if we want to be update with all items
        /// </summary>
        public Boolean IsDetailNeeded
        {
            get { return isDetailNeeded; }
            set
            {
                isDetailNeeded = value;
                RaisePropertyChanged("IsDetailNeeded");
            }
        }

        /// <summary>
        /// Number of item loaded
        /// </summary>
        public int LoadedItemCache
        {
            get { return loadedItemCache; }
            set
            {
                loadedItemCache = value;
                RaisePropertyChanged("LoadedItemCache");
            }
        }

        /// <summary>
        /// Total number of item
        /// </summary>
        public int TotalItemsCache
        {
            get { return totalItemsCache; }
            set
            {
                totalItemsCache = value;
                RaisePropertyChanged("TotalItemsCache");
            }
        }

        /// <summary>
        /// Steps already passed
        /// </summary>
        public int Steps
        {
            get { return steps; }
            set
            {
                steps = value;
                RaisePropertyChanged("Steps");
            }
        }

        /// <summary>
        /// Total Steps to be done
        /// </summary>
        public int TotalSteps
        {
            get { return totalSteps; }
            set
            {
                totalSteps = value;
                RaisePropertyChanged("TotalSteps");
            }
        }

        /// <summary>
        /// Actual status is being done
        /// </summary>
        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                RaisePropertyChanged("StatusText");
            }
        }


        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SplashScreenVM(bool isRebuild)
        {
            
            this.isRebuild = isRebuild;
            // Only the non-rebuild model sets the tracer level from the config's TraceLevel text;
            // Enum.Parse throws if that text is not a TracerLevel member name.
            if (!this.isRebuild)
            {
                Tracer.TracerInstance.Level = (TracerLevel)Enum.Parse(typeof(TracerLevel), mveEngine.Config.Instance.TraceLevel);
                Tracer.TracerInstance.FileName = "Application";
            }
            // The command only starts the worker; SplashScreen executes it from Window_Loaded.
            LoadedCommand = new RelayCommand(() => Loaded());
        }

        /// <summary>
        /// Virtual so a subclass can supply other implementations; every call builds a new
        /// instance, so no helper state carries between the calls in this class.
        /// </summary>
        protected virtual IKernelHelper CreateKernelHelper()
        {
            return new KernelHelper();
        }
        protected virtual IFileManager CreateFileManager()
        {
            return new FileManager();
        }

        /// <summary>
        /// Actions of Worker
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports carry a step label string, the string CACHE for one finished item in a
            // normal load, or the engine Item of one finished item in a rebuild. Null state from
            // the final 100 report also falls through to the counting code below. The check
            // compares exact runtime types, so a subclass of Item would be read as a label.
            if (e.UserState != null && e.UserState.GetType() != typeof(mveEngine.Item)) // Rebuild or not
            {
                // In a normal load, CACHE skips this branch and is counted below; in a rebuild,
                // any text except at 50 is a label.
                if (e.UserState.ToString() != "CACHE" || (IsRebuild==true && e.ProgressPercentage!=50)) // Not the cache before reload all
                {
                    Steps = e.ProgressPercentage;
                    StatusText = e.UserState.ToString();
                    // In a normal load, the 50 report comes just after InitKernel, so this hands
                    // the engine kernel to the session and publishes its UI entity. In a rebuild,
                    // the first label (DeletingCache at 0) does it.
                    if ((e.ProgressPercentage == 50 || IsRebuild) && !IsDetailNeeded) // Specific step 
                    {
                        UI.KernelSessionManager.SessionInstance.RealKernel = mveEngine.Kernel.Instance;
                        UiKernel = UI.KernelSessionManager.SessionInstance.KernelUiEntity;
                        IsDetailNeeded = true;
                    }
                    return;
                }
            }

            // Cache reload
            if (UiKernel.FlatListOfMediaItems.Count!=0 && LoadedItemCache!=UiKernel.FlatListOfMediaItems.Count)
            {
                LoadedItemCache++;
            }
            if (UiKernel.FlatListOfMediaItems.Count==LoadedItemCache)
            {
                Steps++;
            }
            if (IsRebuild==false)
            {
                // LoadCache is a format string taking the loaded and total counts, both formatted
                // with the invariant culture.
                StatusText = string.Format(CreateKernelHelper().GetString("LoadCache"), LoadedItemCache.ToString(System.Globalization.CultureInfo.InvariantCulture), UiKernel.FlatListOfMediaItems.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // In a rebuild, each item report holds Steps at 50 and names the item; only the
                // final 100 report moves to 100 and shows the tree refresh text, overriding the
                // increment above.
                if (e.ProgressPercentage!=100)
                {
                    Steps = 50;
                    // Casts UserState to Item: during a rebuild each video reports its engine item.
                    StatusText = string.Format(CreateKernelHelper().GetString("CreateCache"), ((Item)e.UserState).Title + " " + LoadedItemCache.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + UiKernel.FlatListOfMediaItems.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    Steps = 100;
                    StatusText = CreateKernelHelper().GetString("RefreshTreeview");
                }
                
            }
        }

        /// <summary>
        /// Actions to be done of worker
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; any exception is traced and rethrown, so
            // RunWorkerCompleted receives it in e.Error and shows it instead of opening the main
            // window.
            try
            {
                if (!IsRebuild)
                {

                    // Percentages are fixed steps, not a ratio: 0 before InitKernel, 50 once the
                    // kernel is up, 100 at the end.
                    worker.ReportProgress(0, MetaVideoEditorEvolved.Properties.Resources.LoadingKernel);
                    CreateKernelHelper().InitKernel();
                    // This 50 label is what makes worker_ProgressChanged assign UiKernel; the loop
                    // below waits for the UI thread to do it.
                    worker.ReportProgress(50, string.Format(CreateKernelHelper().GetString("LoadCache"), "0", "..."));
                    while (UiKernel==null)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    CreateKernelHelper().ClearCheckedItems();
                    if (mveEngine.Config.Instance.IsFirstRun) // First run
                    {
                        // Clearing both lets the next 50 report assign UiKernel again from the
                        // collection reloaded after the wizard.
                        UiKernel = null;
                        IsDetailNeeded = false;
                        // WPF windows cannot be created on this thread-pool thread, so the wizard
                        // is shown through the dispatcher field.
                        dispatcher.Dispatcher.Invoke(new Action(() => new ConfigWizard() { DataContext = new ConfigWizardVM() }.ShowDialog()));
                        CreateKernelHelper().ReloadItemCollection();
                        CreateKernelHelper().ClearCheckedItems();
                        worker.ReportProgress(50, string.Format(CreateKernelHelper().GetString("LoadCache"), "0", "..."));
                        while (UiKernel==null)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    } 
                    // An empty list gets one CACHE report so progress and status still move, since
                    // the loop below sends none.
                    if (UiKernel.FlatListOfMediaItems.Count == 0) // No items
                    {
                        worker.ReportProgress(0, "CACHE");
                    }
                    var version = UiKernel.Cache.DetectedVersion;
                    MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceInformation("Old cache version: " + version);
                    // A cache in another version is cleared and stamped with the supported version
                    // before any item reads it.
                    if (version != UiKernel.Cache.SupportedVersion) // Different cache version
                    {
                        MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceInformation("Supported cache version is different, the cache will be deleted");
                        CreateKernelHelper().ClearCache();
                        mveEngine.Kernel.SetSupportedVersionInCache();
                    }
                    foreach (var item in UiKernel.FlatListOfMediaItems)
                    {
                        // Each item's cache file is named by its Id under the application cache
                        // folder.
                        var destinationFile = Path.Combine(ApplicationPaths.AppCachePath, item.Id.ToString());
                        if (CreateFileManager().Exists(destinationFile)) // Cache exit
                        {
                            try
                            {
                                Item cache = CreateKernelHelper().LoadItemFromCache(item.Id.ToString()); // Cache
                                // Cached data goes both into the engine item with the same Id and,
                                // below, into the UI entity.
                                CreateKernelHelper().CopyDataFromCache(mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString()), cache);
                                // Copy in kernel ui
                                cache.CopyToMediaUiEntity(item);
                            }
                            catch (Exception ex)
                            {
                                // A bad cache file falls back to reloading local data, which also
                                // rewrites the cache; failures there are only traced, so one item
                                // cannot stop the load.
                                MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error loading cache for " + destinationFile, ex);
                                try
                                {
                                    Item local = mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString());
                                    CreateKernelHelper().LoadLocalDataAndSaveToCache(local);
                                }
                                catch (Exception exp)
                                {
                                    MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error loading from local data" + item.Id, exp);
                                }
                                // continue still runs the finally, so every item is reported
                                // exactly once.
                                continue;
                            }
                            finally
                            {
                                worker.ReportProgress(0, "CACHE");
                            }
                            
                        }
                        else // No cache
                        {
                            try
                            {
                                // Without a cache file, the item is read from local data, which
                                // also saves it to the cache.
                                Item local = mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString());
                                CreateKernelHelper().LoadLocalDataAndSaveToCache(local);
                                // Copy in kernel ui
                                local.CopyToMediaUiEntity(item);

                            }
                            catch (Exception ex)
                            {
                                MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error loading from local data" + item.Id, ex);
                            }
                            finally
                            {
                                worker.ReportProgress(0, "CACHE");
                            }
                        }
                    }
                    // Sent with no state, so worker_ProgressChanged treats it as one more counted
                    // report.
                    worker.ReportProgress(100);
                }
                else // Rebuild the cache
                {
                    // The cache is cleared and the engine's items reloaded before the first
                    // report, because the report at 0 is what assigns UiKernel here.
                    CreateKernelHelper().ClearCache();
                    CreateKernelHelper().ReloadItemCollection();
                    CreateKernelHelper().ClearCheckedItems();
                    Item cache = null;
                    // Value to update all items
                    worker.ReportProgress(0, CreateKernelHelper().GetString("DeletingCache"));
                    while (UiKernel==null)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    foreach (var item in UiKernel.FlatListOfMediaItems) // Just update
                    {
                        var destinationFile = Path.Combine(ApplicationPaths.AppCachePath, item.Id.ToString());
                        // The file is tested again after ClearCache; where one remains, plugin
                        // options from it are applied to the local item, otherwise the item is
                        // loaded fresh and cached.
                        if (CreateFileManager().Exists(destinationFile)) // Checking if cache exists
                        {
                            try
                            {
                                cache = CreateKernelHelper().LoadItemFromCache(item.Id.ToString());
                                Item local = mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString());
                                CreateKernelHelper().UpdateLocalItemWithOptionsFromPlugin(local, cache);
                                // Copy in kernel ui
                                local.CopyToMediaUiEntity(item);
                            }
                            catch (Exception ex)
                            {
                                MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error loading cache for " + destinationFile, ex);
                                try
                                {
                                    Item local = mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString());
                                    CreateKernelHelper().LoadLocalDataAndSaveToCache(local);
                                    // Copy in kernel ui
                                    local.CopyToMediaUiEntity(item);
                                }
                                catch (Exception exp)
                                {
                                    MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error loading from local data" + item.Id, exp);
                                }
                                continue;
                            }
                            finally
                            {
                                // Reports this video's engine item, so its title shows even when
                                // its cache could not be read.
                                worker.ReportProgress(0, mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString()));
                            }
                        }
                        else // Just add it
                        {
                            Item local = mveEngine.Kernel.Instance.ItemCollection.FindById(item.Id.ToString());
                            CreateKernelHelper().LoadLocalDataAndSaveToCache(local);
                            // Copy in kernel ui
                            local.CopyToMediaUiEntity(item);
                            // The Item state makes worker_ProgressChanged count this item and show
                            // its title.
                            worker.ReportProgress(0, local);

                        }
                    }
                    // The 100 report switches the status to the tree refresh text while
                    // RefreshData runs on this thread.
                    worker.ReportProgress(100);
                    CreateKernelHelper().RefreshData();
                }
            }
            catch (Exception ex)
            {
                MetaVideoEditorEvolved.Helper.Tracer.TracerInstance.TraceError("Error in splash screnn vm", ex);
                throw;
            }
        }

        /// <summary>
        /// Worker ended with or without error
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Success ends at full progress. A normal load asks for the main window first, then
            // both modes ask the splash to close; the SplashScreen handlers registered in
            // Window_Loaded carry out both requests.
            if (e.Error == null)
            {
                Steps = TotalSteps;

                if (!IsRebuild)
                {
                    Messenger.Default.Send<OpenWindowMessage>(new OpenWindowMessage()
                    {
                        WindowToOpen =
                            WindowType.
                            MainWindow
                    });
                }
                Messenger.Default.Send<CloseMessage>(new CloseMessage()
                {
                    WindowToClose =
                        WindowType.
                        SplashScreen
                });
            }
            else
            {
                // On error no message is sent, so the splash stays open behind the error box.
                MessageBox.Show(e.Error.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }


        }

        /// <summary>
        /// Worker
        /// </summary>
        private void Loaded()
        {
            // The null check means repeated command runs start only one worker; handlers are
            // attached before RunWorkerAsync so no report is missed.
            if (worker == null)
            {
                worker = new BackgroundWorker();
                // Without this, ReportProgress throws an InvalidOperationException.
                worker.WorkerReportsProgress = true;
                worker.DoWork += worker_DoWork;
                worker.ProgressChanged += worker_ProgressChanged;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;

                worker.RunWorkerAsync();
            }
        }
    }
}

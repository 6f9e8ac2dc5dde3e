using System;
using System.Windows;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Messages;
using MetaVideoEditorEvolved.ViewModel;

namespace MetaVideoEditorEvolved
{
    /// <summary>
    /// Interaction logic for WaitingWindow.xaml
    /// </summary>
    public partial class WaitingWindow : Window, INotifyPropertyChanged
    {
        #region Attributes
        private string actionName;
        #endregion

        #region Properties

        /// <summary>
        /// Action to be executed while loading (display info)
        /// </summary>
        public String Action
        {
            get { return actionName; }
            set
            {
                actionName = value;
                OnPropertyChanged("Action");
            }
        }
        #endregion

        

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public WaitingWindow()
        {
            InitializeComponent();
            // Requires a current application main window at construction; the dialog is owned by
            // it.
            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Constructor which can wait and close when the loading has been done
        /// </summary>
        /// <param name="action">Function to wait</param>
        /// <param name="actionName">Label</param>
        public WaitingWindow(Action action, string actionName)
            : this()
        {
            // Sets the field directly because the window is not yet its own DataContext, so no
            // binding listens before Loaded.
            this.actionName = actionName;
            this.Loaded += (o, args) =>
                {
                    DataContext = this;
                    // The action runs on a thread-pool thread so the window stays responsive;
                    // Close is marshalled back to the UI thread once it returns.
                    Action waiter = () =>
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception ex)
                            {
                                // A failed action is shown, then the window closes as after a
                                // normal return.
                                Dispatcher.Invoke(new Action(() => MessageBox.Show(ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error)));
                            }
                            Dispatcher.Invoke(new Action(() => Close()));
                        };
                    waiter.BeginInvoke(null, null);
                };
        }
        #endregion

        /// <summary>
        /// Properties Changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Triggers propertychanged event
        /// </summary>
        /// <param name="propertyName">Attribute name</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

/*
 * View model for the about window exposing the version of the executing assembly, read once at
 * construction; setting CurrentVersion raises change notification for bindings.
 */
using GalaSoft.MvvmLight;
using System;
using System.Reflection;

namespace MetaVideoEditorEvolved.ViewModel
{
    public class AboutWindowVM : ViewModelBase
    {
        #region Fields

        private Version currentVersion;

        #endregion

        #region Properties

        public Version CurrentVersion
        {
            get
            {
                return currentVersion;
            }
            set
            {
                currentVersion = value;
                base.RaisePropertyChanged("CurrentVersion");
            }
        }

        #endregion

        #region Constructor

        public AboutWindowVM()
        {
            // Assigns the field directly, so no change notification is raised during construction.
            currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        }

        #endregion
    }
}

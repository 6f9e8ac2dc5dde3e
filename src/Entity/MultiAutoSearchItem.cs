using GalaSoft.MvvmLight;
using MetaVideoEditorEvolved.UI.Entity;

namespace MetaVideoEditorEvolved.Entity
{
    public enum ActionStatus
    {
        Uknown,
        Error,
        Success
    }

    /// <summary>
    /// A video of an automatic search or save, with how its turn went.
    /// </summary>
    public class MultiAutoSearchItem : ObservableObject
    {
        ActionStatus status;
        VideoMediaElement item;

        public ActionStatus Status
        {
            get { return status; }
            set { Set(ref status, value); }
        }

        public VideoMediaElement Item
        {
            get { return item; }
            set { Set(ref item, value); }
        }
    }
}

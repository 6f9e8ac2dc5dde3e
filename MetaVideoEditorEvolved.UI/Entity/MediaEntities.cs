/*
 * Observable entities for the video list. Each property setter goes through Set, which raises a
 * change notification so bound views update. A video holds its posters in an observable
 * collection, and ticking a poster flags it dirty.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace MetaVideoEditorEvolved.UI.Entity
{
    /// <summary>
    /// Base of the library's entities. Id is the key used elsewhere to find the matching engine
    /// item and the video's cache file.
    /// </summary>
    public class MediaItemBaseEntity : ObservableObject
    {
        Guid id;

        public Guid Id
        {
            get { return id; }
            set { Set(ref id, value); }
        }
    }

    public class VideoMediaElement : MediaItemBaseEntity
    {
        string title;
        string dataState;
        bool hasChanged;
        bool isCheckedForUpdate;
        /// <summary>
        /// Starts as an empty collection, so Posters is never null unless a caller assigns null.
        /// </summary>
        ObservableCollection<PosterMediaItem> posters = new ObservableCollection<PosterMediaItem>();

        public string Title
        {
            get { return title; }
            set { Set(ref title, value); }
        }

        public string DataState
        {
            get { return dataState; }
            set { Set(ref dataState, value); }
        }

        /// <summary>
        /// New data was merged into the video and is not saved yet
        /// </summary>
        public bool HasChanged
        {
            get { return hasChanged; }
            set { Set(ref hasChanged, value); }
        }

        public bool IsCheckedForUpdate
        {
            get { return isCheckedForUpdate; }
            set { Set(ref isCheckedForUpdate, value); }
        }

        public ObservableCollection<PosterMediaItem> Posters
        {
            get { return posters; }
            set { Set(ref posters, value); }
        }
    }

    public class PosterMediaItem : ObservableObject
    {
        string image;
        bool isChecked;
        bool isDirty;

        public string Image
        {
            get { return image; }
            set { Set(ref image, value); }
        }

        /// <summary>
        /// Ticking or unticking marks the poster dirty.
        /// </summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                Set(ref isChecked, value);
                // This runs after every assignment, even one that leaves Checked unchanged,
                // because the result of Set is not checked. Nothing in this class clears IsDirty
                // back.
                IsDirty = true;
            }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set { Set(ref isDirty, value); }
        }
    }
}

using System.Collections.ObjectModel;
using System.Linq;
using MetaVideoEditorEvolved.UI.Entity;
using mveEngine;

namespace MetaVideoEditorEvolved.UI
{
    public static class ItemExtensions
    {
        /// <summary>
        /// Copies the item's data and posters to its video entity; this marks neither the video
        /// changed nor its posters dirty.
        /// </summary>
        public static void CopyToMediaUiEntity(this Item item, MediaItemBaseEntity entity)
        {
            var video = (VideoMediaElement)entity;
            video.Title = item.Title;
            video.DataState = item.DataState;
            video.Posters = new ObservableCollection<PosterMediaItem>(item.ImagesPaths.Select(p => new PosterMediaItem { Image = p.Image, Checked = p.Checked, IsDirty = false }));
        }
    }
}

/*
 * Message carrying either a media item or a multi-search item; each constructor sets only its own
 * property, leaving the other null.
 */
using MetaVideoEditorEvolved.Entity;
using MediaItem = MetaVideoEditorEvolved.UI.Entity.MediaItemBaseEntity;

namespace MetaVideoEditorEvolved.Messages
{
    public class MediaItemChanged
    {
        public MediaItem MediaItem { get; set; }
        public MultiAutoSearchItem SearchItem { get; set; }
        public MediaItemChanged(MediaItem item)
        {
            MediaItem = item;
        }

        public MediaItemChanged(MultiAutoSearchItem item)
        {
            SearchItem = item;
        }
    }
}

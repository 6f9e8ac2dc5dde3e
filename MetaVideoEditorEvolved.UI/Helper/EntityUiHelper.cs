using MetaVideoEditorEvolved.UI.Entity;
using mveEngine;

namespace MetaVideoEditorEvolved.UI.Helper
{
    public static class EntityUiHelper
    {
        /// <summary>
        /// The type of the kernel's item behind the video.
        /// </summary>
        public static MediaType RetrieveEntityType(VideoMediaElement video)
        {
            return KernelSessionManager.SessionInstance.RealKernel.ItemCollection.FindById(video.Id.ToString()).Type;
        }
    }
}

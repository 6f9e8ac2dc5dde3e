/*
 * Bindable poster display that forwards its Poster, Video and ImageUri values into a
 * PosterControlVM, together with the MiniPoster and FullPoster image elements the view model
 * should fill. The view model is fetched lazily from the control's resources by whichever change
 * callback runs first. IsReady becomes true once a non-null poster or a non-empty image path
 * arrives. When the DataContext changes, the view model's state is cleared and IsReady drops to
 * false, so the control starts empty for the newly bound item.
 */
using System.Windows;
using System.Windows.Controls;
using MetaVideoEditorEvolved.UI.Entity;
using MetaVideoEditorEvolved.UI.ViewModel;
namespace MetaVideoEditorEvolved.Control
{
    public partial class PosterControl : UserControl
    {
        /// <summary>
        /// Defaults to false; within this class it is set true only by PosterChanged and
        /// ImageUriChanged and reset by the DataContext handler.
        /// </summary>
        public static readonly DependencyProperty IsReadyProperty =
            DependencyProperty.Register("IsReady", typeof(bool), typeof(PosterControl), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Defaults to an empty string, so ImageUriChanged runs only after a different value is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty ImageUriProperty =
            DependencyProperty.Register("ImageUri", typeof(string), typeof(PosterControl), new FrameworkPropertyMetadata(string.Empty, ImageUriChanged));
        public static readonly DependencyProperty PosterProperty =
            DependencyProperty.Register("Poster", typeof(PosterMediaItem), typeof(PosterControl), new FrameworkPropertyMetadata(null, PosterChanged));
        public static readonly DependencyProperty VideoProperty =
            DependencyProperty.Register("Video", typeof(VideoMediaElement), typeof(PosterControl), new FrameworkPropertyMetadata(null, VideoChanged));
        //Make IsReady property binding compatible
        public bool IsReady
        {
            get { return (bool)GetValue(IsReadyProperty); }
            set { SetValue(IsReadyProperty, value); }
        }
        //Make ImageUri property binding compatible
        public string ImageUri
        {
            get { return (string)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }
        //Make Poster property binding compatible
        public PosterMediaItem Poster
        {
            get { return (PosterMediaItem)GetValue(PosterProperty); }
            set { SetValue(PosterProperty, value); }
        }
        //Make Video property binding compatible
        public VideoMediaElement Video
        {
            get { return (VideoMediaElement)GetValue(VideoProperty); }
            set { SetValue(VideoProperty, value); }
        }
        //ViewModel used to retrieve poster
        private PosterControlVM posterControlVm;
        //Constructor to reset viewmodel if datacontext is changed
        public PosterControl()
        {
            InitializeComponent();
            // Clears all poster state whenever the control is rebound, so values from the previous
            // item do not remain.
            this.DataContextChanged += (a, d) =>
            {
                if (posterControlVm != null)
                {
                    //Reset property flag
                    posterControlVm.IsReinitializing = true;
                    //Reset values
                    posterControlVm.IsInError = false;
                    posterControlVm.Video = null;
                    posterControlVm.Poster = null;
                    posterControlVm.ImagePath = string.Empty;
                    posterControlVm.ImageRatio = string.Empty;
                    posterControlVm.ImageWidth = 0;
                    posterControlVm.ImageHeight = 0;
                    posterControlVm.IsReinitializing = false;
                    //Reset control properties
                    IsReady = false;
                }
            };
        }
        //Launch poster management when Poster dependency property is changed
        private static void PosterChanged(DependencyObject control, DependencyPropertyChangedEventArgs args)
        {
            var posterControl = control as PosterControl;
            // The resource lookup happens only on the first callback; every later change reuses
            // the same view model instance.
            if (posterControl.posterControlVm == null)
            {
                posterControl.posterControlVm = posterControl.Resources["posterControlViewModel"] as PosterControlVM;
            }
            // Both image elements are handed over on each change, before the new value, so the
            // view model has them when it receives that value.
            posterControl.posterControlVm.ImageObject = posterControl.MiniPoster;
            posterControl.posterControlVm.ZoomImageObject = posterControl.FullPoster;
            // A null or non-PosterMediaItem value gives a null Poster, and IsReady then keeps
            // whatever value it already had.
            posterControl.posterControlVm.Poster = args.NewValue as PosterMediaItem;
            if (posterControl.posterControlVm.Poster != null)
            {
                posterControl.IsReady = true;
            }
        }
        //Launch poster management when Video dependency property is changed
        private static void VideoChanged(DependencyObject control, DependencyPropertyChangedEventArgs args)
        {
            var posterControl = control as PosterControl;
            if (posterControl.posterControlVm == null)
            {
                posterControl.posterControlVm = posterControl.Resources["posterControlViewModel"] as PosterControlVM;
            }
            posterControl.posterControlVm.ImageObject = posterControl.MiniPoster;
            posterControl.posterControlVm.ZoomImageObject = posterControl.FullPoster;
            // Unlike the other two callbacks, a Video change never touches IsReady.
            posterControl.posterControlVm.Video = args.NewValue as VideoMediaElement;
        }
        //Launch poster management when ImageUri dependency property is changed
        private static void ImageUriChanged(DependencyObject control, DependencyPropertyChangedEventArgs args)
        {
            var posterControl = control as PosterControl;
            if (posterControl.posterControlVm == null)
            {
                posterControl.posterControlVm = posterControl.Resources["posterControlViewModel"] as PosterControlVM;
            }
            posterControl.posterControlVm.ImageObject = posterControl.MiniPoster;
            posterControl.posterControlVm.ZoomImageObject = posterControl.FullPoster;
            // A null or empty path is still passed to the view model, but IsReady is left
            // unchanged, for example when the binding resets the path to "".
            posterControl.posterControlVm.ImagePath = args.NewValue as string;
            if (!string.IsNullOrEmpty(posterControl.posterControlVm.ImagePath))
            {
                posterControl.IsReady = true;
            }
        }
    }
}

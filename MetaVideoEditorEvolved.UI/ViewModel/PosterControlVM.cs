/*
 * Loads the image of whichever of Video, Poster or ImagePath was set last into the two WPF Image
 * controls. It also publishes the image's pixel size, ratio and an error flag for binding. Each of
 * those setters stores its value and then calls Show. Show builds a BitmapImage and measures it
 * either at once or when its download ends.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using MetaVideoEditorEvolved.UI.Entity;

namespace MetaVideoEditorEvolved.UI.ViewModel
{
    /// <summary>
    /// Shows in the poster control's two images the image of Poster, of ImagePath or the Video's
    /// checked poster, whichever was set last, with its size; nothing is done while the control
    /// resets it.
    /// </summary>
    public class PosterControlVM : ViewModelBase
    {
        VideoMediaElement video;
        PosterMediaItem poster;
        string imagePath;
        string imageRatio;
        int imageWidth;
        int imageHeight;
        bool isInError;

        /// <summary>
        /// Both controls must be assigned before any of the three image setters runs, since Show
        /// writes their Source without a null check.
        /// </summary>
        public Image ImageObject { get; set; }
        public Image ZoomImageObject { get; set; }
        /// <summary>
        /// While this is true, Show returns at once, so the images and the size properties keep
        /// their previous values.
        /// </summary>
        public bool IsReinitializing { get; set; }

        public VideoMediaElement Video
        {
            get { return video; }
            set
            {
                Set(ref video, value);
                // Shows the first checked poster's image. No video, or no checked poster, gives
                // null and clears both images.
                Show(value == null ? null : value.Posters.Where(p => p.Checked).Select(p => p.Image).FirstOrDefault());
            }
        }

        public PosterMediaItem Poster
        {
            get { return poster; }
            set
            {
                Set(ref poster, value);
                Show(value == null ? null : value.Image);
            }
        }

        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                Set(ref imagePath, value);
                Show(value);
            }
        }

        public string ImageRatio
        {
            get { return imageRatio; }
            set { Set(ref imageRatio, value); }
        }

        public int ImageWidth
        {
            get { return imageWidth; }
            set { Set(ref imageWidth, value); }
        }

        public int ImageHeight
        {
            get { return imageHeight; }
            set { Set(ref imageHeight, value); }
        }

        /// <summary>
        /// The image could not be read
        /// </summary>
        public bool IsInError
        {
            get { return isInError; }
            set { Set(ref isInError, value); }
        }

        void Show(string path)
        {
            if (IsReinitializing)
                return;
            BitmapImage bitmap = null;
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad makes the bitmap read the whole image into memory when loading ends,
                    // rather than on first use.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    // The handlers are attached after EndInit. When the image is already loaded,
                    // IsDownloading is false and the size is set right away; otherwise
                    // DownloadCompleted sets it later.
                    bitmap.DownloadCompleted += (s, e) => SetSize(bitmap);
                    bitmap.DownloadFailed += (s, e) => IsInError = true;
                    if (!bitmap.IsDownloading)
                        SetSize(bitmap);
                }
                catch (Exception)
                {
                    bitmap = null;
                    // A path that is not a valid URI, or a file that cannot be decoded, lands
                    // here. Bitmap is nulled so both images are cleared.
                    IsInError = true;
                }
            }
            ImageObject.Source = bitmap;
            ZoomImageObject.Source = bitmap;
        }

        void SetSize(BitmapSource bitmap)
        {
            IsInError = false;
            ImageWidth = bitmap.PixelWidth;
            ImageHeight = bitmap.PixelHeight;
            // Width over height with two decimals and a dot. For example, 1000 by 1500 pixels
            // gives "0.67".
            ImageRatio = ((double)bitmap.PixelWidth / bitmap.PixelHeight).ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}

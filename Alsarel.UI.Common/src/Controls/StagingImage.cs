using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// Shows the thumbnail of Picture. Thumbnails are loaded once, converted to the colour profile
    /// of the display and kept in a cache shared by all staging images. While a list scrolls no
    /// thumbnail is loaded; the images still empty load when the scrolling stops.
    /// </summary>
    public class StagingImage : Image
    {
        public static readonly DependencyProperty PictureProperty = DependencyProperty.Register("Picture", typeof(IPicture), typeof(StagingImage),
            new PropertyMetadata(null, OnPictureChanged));

        public static readonly DependencyProperty ThumbSizeProperty = DependencyProperty.Register("ThumbSize", typeof(int), typeof(StagingImage),
            new PropertyMetadata(300));

        private static readonly Dictionary<string, BitmapSource> _thumbs = new Dictionary<string, BitmapSource>(StringComparer.InvariantCultureIgnoreCase);
        private static readonly List<WeakReference> _images = new List<WeakReference>();
        private static bool _scrolling;

        public StagingImage()
        {
            _images.Add(new WeakReference(this));
        }

        public IPicture Picture
        {
            get { return (IPicture)GetValue(PictureProperty); }
            set { SetValue(PictureProperty, value); }
        }

        public int ThumbSize
        {
            get { return (int)GetValue(ThumbSizeProperty); }
            set { SetValue(ThumbSizeProperty, value); }
        }

        /// <summary>
        /// The colour profile file the thumbnails are converted to.
        /// </summary>
        internal static string ColorProfile { get; private set; }

        public static void Scrolling(bool scrolling)
        {
            _scrolling = scrolling;
            if (!scrolling)
            {
                foreach (StagingImage image in LiveImages().Where(i => i.Source == null))
                {
                    image.ShowThumb();
                }
            }
        }

        /// <summary>
        /// A window moved to a screen with another colour profile: thumbnails are converted anew
        /// and the window's images reloaded.
        /// </summary>
        public static void UpdateProfile(string profile, Window window)
        {
            if (!string.Equals(profile, ColorProfile, StringComparison.InvariantCultureIgnoreCase))
            {
                ColorProfile = profile;
                lock (_thumbs)
                {
                    _thumbs.Clear();
                }
            }
            foreach (StagingImage image in LiveImages().Where(i => Window.GetWindow(i) == window))
            {
                image.ShowThumb();
            }
        }

        /// <summary>
        /// Loads the thumbnails of all pictures of the list into the cache, in the background.
        /// </summary>
        public static Task PrefetchThumbs(IPictureList pictureList, string profile, Window window)
        {
            ColorProfile = profile;
            List<string> thumbNames = pictureList.Pictures.Select(p => p.ThumbName).ToList();
            return Task.Run(() =>
            {
                foreach (string thumbName in thumbNames.Where(n => !string.IsNullOrEmpty(n)))
                {
                    GetThumb(thumbName, 300);
                }
            });
        }

        /// <summary>
        /// The picture's thumbnail file changed: it is loaded again where it is shown.
        /// </summary>
        public static void UpdateThumb(IPicture picture)
        {
            if (picture == null)
            {
                return;
            }
            lock (_thumbs)
            {
                _thumbs.Remove(picture.ThumbName ?? string.Empty);
            }
            foreach (StagingImage image in LiveImages().Where(i => i.Picture == picture))
            {
                image.ShowThumb();
            }
        }

        private static void OnPictureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StagingImage)d).ShowThumb();
        }

        private void ShowThumb()
        {
            IPicture picture = Picture;
            BitmapSource thumb = null;
            if (picture != null && !string.IsNullOrEmpty(picture.ThumbName))
            {
                lock (_thumbs)
                {
                    _thumbs.TryGetValue(picture.ThumbName, out thumb);
                }
                if (thumb == null && !_scrolling)
                {
                    // As the thumbnail converters do: a thumbnail not drawn yet, or a placeholder
                    // picture's pack URI, shows the missing thumbnail.
                    thumb = GetThumb(picture.ThumbName, ThumbSize) ?? new BitmapImage(new Uri("pack://application:,,,/Images/missingthumbnail.png"));
                }
            }
            Source = thumb;
        }

        /// <summary>
        /// The cached thumbnail, loaded first when needed; null for a missing or unreadable file.
        /// </summary>
        private static BitmapSource GetThumb(string thumbName, int size)
        {
            BitmapSource thumb;
            lock (_thumbs)
            {
                if (_thumbs.TryGetValue(thumbName, out thumb))
                {
                    return thumb;
                }
            }
            if (!File.Exists(thumbName))
            {
                return null;
            }
            try
            {
                thumb = Utilities.LoadThumbWithProfile(thumbName, size);
            }
            catch (Exception)
            {
                return null;
            }
            lock (_thumbs)
            {
                _thumbs[thumbName] = thumb;
            }
            return thumb;
        }

        private static IEnumerable<StagingImage> LiveImages()
        {
            _images.RemoveAll(w => !w.IsAlive);
            return _images.Select(w => w.Target as StagingImage).Where(i => i != null).ToList();
        }
    }
}

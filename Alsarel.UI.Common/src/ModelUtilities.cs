using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common
{
    /// <summary>
    /// Questions about picture selections, depth-effect data and sort orders.
    /// </summary>
    public static class ModelUtilities
    {
        public static bool HasPicturesSelected(this IList<IPicture> pictures)
        {
            return pictures != null && pictures.Count > 0;
        }

        public static bool HasNonReadOnly(this IList<IPicture> pictures)
        {
            return pictures != null && pictures.Any(p => !p.IsReadOnly);
        }

        public static bool HasNonFirefly(this IList<IPicture> pictures)
        {
            return pictures != null && pictures.Any(p => p.CameraModel != NGPictureCameraModel.Firefly);
        }

        /// <summary>
        /// True when a picture's view parameters are older than the engine's latest version.
        /// </summary>
        public static bool HasOldVersions(this IList<IPicture> pictures)
        {
            return pictures != null && pictures.Any(p => !IsCurrentVersion(p.ViewParameters.version));
        }

        public static bool IsCurrentVersion(int version)
        {
            return version == NGVersionIDMetadata.LatestVersion();
        }

        /// <summary>
        /// Masks are the depth-effect data types named FxMask... (see EnumMapper.TypedDepthFxData).
        /// </summary>
        public static bool IsMask(string typedDepthFxData)
        {
            return typedDepthFxData != null && typedDepthFxData.StartsWith("FxMask");
        }

        public static bool IsMask(IDepthFxData depthFxData)
        {
            return depthFxData != null && IsMask(depthFxData.Type);
        }

        /// <summary>
        /// The sort order for a sort field and direction: CaptureDate, Rating and Manual for
        /// pictures, CreationDate and Name for albums.
        /// </summary>
        public static NGPictureListSortOrder GetSortOrder(this string sortField, ListSortDirection direction)
        {
            bool ascending = direction == ListSortDirection.Ascending;
            switch (sortField)
            {
                case "Rating":
                    return ascending ? NGPictureListSortOrder.RatingAscending : NGPictureListSortOrder.RatingDescending;
                case "Manual":
                    return NGPictureListSortOrder.Manual;
                case "CreationDate":
                    return ascending ? NGPictureListSortOrder.ByCreationDateAcending : NGPictureListSortOrder.ByCreationDateDescending;
                case "Name":
                    return ascending ? NGPictureListSortOrder.ByTitleAcending : NGPictureListSortOrder.ByTitleDescending;
                default:
                    return ascending ? NGPictureListSortOrder.CaptureDateAscending : NGPictureListSortOrder.CaptureDateDescending;
            }
        }

        /// <summary>
        /// The album's pictures in the order the album shows them.
        /// </summary>
        public static IList<IPicture> GetAlbumSortedPictures(this IAlbum album)
        {
            return album.Pictures.ToList();
        }
    }

    public static class ModelExtensions
    {
        /// <summary>
        /// Renames the album when another album of the library has its name.
        /// </summary>
        public static void GetUniqueName(this ILibrary library, IAlbum album)
        {
            if (library != null && album != null && library.Albums.Any(a => a != album && a.Name == album.Name))
            {
                album.Name = library.GetUniqueAlbumName(album.Name);
            }
        }
    }
}

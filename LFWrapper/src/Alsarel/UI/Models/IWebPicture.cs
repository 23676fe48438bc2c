/*
 * A web picture with an editable caption and a read-only id, public flag, upload date, counts,
 * URLs and SelfLiked flag.
 */
using System;

namespace Alsarel.UI.Models
{
    public interface IWebPicture
    {
        int Id { get; }
        string Caption { get; set; }
        bool Public { get; }
        DateTime UploadedDate { get; }
        int LikesCount { get; }
        int ViewsCount { get; }
        string ThumbnailUrl { get; }
        string WebPictureUrl { get; }

        bool SelfLiked { get; }
    }
}

// Stands in for the native image reading and drawing of the engine: the image a picture file
// shows (an ordinary image file itself, else the JPEG preview the file carries, if any), its size,
// and drawing it with the view parameters that apply plainly to a flat image (orientation, crop
// with its angle, zoom and pan). System.Drawing, so it runs under Mono with libgdiplus.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal static partial class ImageIO
{
    static readonly string[] s_imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

    internal static bool IsImageFile(string path)
    {
        return Array.IndexOf(s_imageExtensions, (Path.GetExtension(path) ?? string.Empty).ToLowerInvariant()) >= 0;
    }

    /// <summary>
    /// The image the file shows, or null when it is missing or carries none.
    /// </summary>
    internal static Bitmap ReadPreview(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        byte[] bytes = File.ReadAllBytes(path);
        if (IsImageFile(path))
        {
            return Decode(bytes, 0);
        }
        // Other files: the first JPEG stream (FF D8 FF) in them that decodes.
        for (int i = 0; i + 2 < bytes.Length; i++)
        {
            if (bytes[i] == 0xFF && bytes[i + 1] == 0xD8 && bytes[i + 2] == 0xFF)
            {
                Bitmap preview = Decode(bytes, i);
                if (preview != null)
                {
                    return preview;
                }
            }
        }
        return null;
    }

    static Bitmap Decode(byte[] bytes, int offset)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream(bytes, offset, bytes.Length - offset))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }
        catch (ArgumentException)
        {
            return null;
        }
        catch (OutOfMemoryException)
        {
            // GDI+ reports data it cannot decode this way.
            return null;
        }
    }

    /// <summary>
    /// The size of the image the file shows; false when it shows none.
    /// </summary>
    internal static bool TryReadSize(string path, out int width, out int height)
    {
        using (Bitmap image = ReadPreview(path))
        {
            width = image == null ? 0 : image.Width;
            height = image == null ? 0 : image.Height;
            return image != null;
        }
    }

    /// <summary>
    /// A copy made upright as the EXIF orientation code says: 2 mirrored left to right, 3 half a
    /// turn, 4 mirrored top to bottom, 5 mirrored along the diagonal, 6 a quarter turn clockwise,
    /// 7 mirrored along the other diagonal, 8 a quarter turn counterclockwise; 1 (upright) and
    /// other codes leave it as it is.
    /// </summary>
    internal static Bitmap Orient(Bitmap image, int orientation)
    {
        Bitmap copy = new Bitmap(image);
        switch (orientation)
        {
            case 2: copy.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
            case 3: copy.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
            case 4: copy.RotateFlip(RotateFlipType.RotateNoneFlipY); break;
            case 5: copy.RotateFlip(RotateFlipType.Rotate90FlipX); break;
            case 6: copy.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
            case 7: copy.RotateFlip(RotateFlipType.Rotate270FlipX); break;
            case 8: copy.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
        }
        return copy;
    }

    /// <summary>
    /// Draws the part of image that the view shows into target, centred and scaled to fit, on
    /// black. crop holds left, top, right and bottom as fractions of the image; the crop is turned
    /// by cropAngle degrees about its centre; zoom (1 or more) shows 1/zoom of the crop; pan (-1 to
    /// 1 on each axis) moves the shown part from the centre towards the crop's edges. Returns where
    /// in target the image was drawn; an empty rectangle when there was no image.
    /// </summary>
    internal static RectangleF Render(Bitmap image, Bitmap target, RectangleF crop, float cropAngle, float zoom, float panX, float panY, bool highQuality)
    {
        using (Graphics g = Graphics.FromImage(target))
        {
            g.Clear(Color.Black);
            if (image == null)
            {
                return RectangleF.Empty;
            }
            RectangleF view = GetViewport(image.Width, image.Height, target.Width, target.Height, crop, zoom);
            PointF centre = GetViewCentre(image.Width, image.Height, crop, cropAngle, zoom, panX, panY);
            float scale = view.Width / (image.Width * Math.Max(crop.Width, 0.001f) / Math.Max(zoom, 1));
            g.InterpolationMode = highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.Bilinear;
            g.SetClip(view);
            g.TranslateTransform(view.X + view.Width / 2, view.Y + view.Height / 2);
            g.ScaleTransform(scale, scale);
            g.RotateTransform(-cropAngle);
            g.TranslateTransform(-centre.X, -centre.Y);
            g.DrawImage(image, 0, 0, image.Width, image.Height);
            return view;
        }
    }

    /// <summary>
    /// The crop rectangle of the view parameters as fractions of the image; the whole image when
    /// the edges enclose nothing.
    /// </summary>
    internal static RectangleF GetCrop(float left, float top, float right, float bottom)
    {
        left = Math.Max(left, 0);
        top = Math.Max(top, 0);
        right = Math.Min(right, 1);
        bottom = Math.Min(bottom, 1);
        if (right <= left || bottom <= top)
        {
            return new RectangleF(0, 0, 1, 1);
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// Where in a target of the given size the shown part of an image of the given size lands.
    /// </summary>
    internal static RectangleF GetViewport(int imageWidth, int imageHeight, int targetWidth, int targetHeight, RectangleF crop, float zoom)
    {
        float shownWidth = imageWidth * Math.Max(crop.Width, 0.001f) / Math.Max(zoom, 1);
        float shownHeight = imageHeight * Math.Max(crop.Height, 0.001f) / Math.Max(zoom, 1);
        float scale = Math.Min(targetWidth / shownWidth, targetHeight / shownHeight);
        return new RectangleF((targetWidth - shownWidth * scale) / 2, (targetHeight - shownHeight * scale) / 2, shownWidth * scale, shownHeight * scale);
    }

    /// <summary>
    /// The point of the image, in its pixels, at the centre of the view.
    /// </summary>
    internal static PointF GetViewCentre(int imageWidth, int imageHeight, RectangleF crop, float cropAngle, float zoom, float panX, float panY)
    {
        float margin = (1 - 1 / Math.Max(zoom, 1)) / 2;
        float dx = panX * margin * crop.Width * imageWidth;
        float dy = panY * margin * crop.Height * imageHeight;
        double angle = cropAngle * Math.PI / 180;
        return new PointF(
            (crop.Left + crop.Width / 2) * imageWidth + (float)(dx * Math.Cos(angle) - dy * Math.Sin(angle)),
            (crop.Top + crop.Height / 2) * imageHeight + (float)(dx * Math.Sin(angle) + dy * Math.Cos(angle)));
    }
}

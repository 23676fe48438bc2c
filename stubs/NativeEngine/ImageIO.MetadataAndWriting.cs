// Stands in for the native picture reading and writing of the engine (the rest of ImageIO): what a
// picture file says about itself (the size of the image it shows, and the capture date, orientation
// and camera settings of that image's EXIF data), the picture drawn with its view parameters into
// an image file (JPEG, PNG, TIFF or BMP by the file's extension), and a depth map, which here is
// the image's brightness as a grey image because a flat image carries no depth.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using Alsarel.UI.Models;
using LFWrapper;

internal static partial class ImageIO
{
    /// <summary>
    /// Fills in what the file says (a size of 0 when it shows no image); returns the capture date
    /// it records, if any.
    /// </summary>
    internal static DateTime? ReadMetadata(string path, CameraRecord camera)
    {
        int width, height;
        TryReadSize(path, out width, out height);
        camera.Width = width;
        camera.Height = height;
        Image image = DecodeWithMetadata(path);
        if (image == null)
        {
            return null;
        }
        using (image)
        {
            camera.Orientation = ReadShort(image, 0x0112, 1);
            camera.Iso = ReadShort(image, 0x8827, 0);
            camera.ExposureProgram = ReadShort(image, 0x8822, 0);
            camera.FlashFired = (ReadShort(image, 0x9209, 0) & 1) != 0;
            camera.ShutterSpeed = ReadRational(image, 0x829A);
            camera.FocalLength = ReadRational(image, 0x920A);
            camera.Exposure = ReadRational(image, 0x9204);
            camera.Model = ReadText(image, 0x0110);
            camera.SerialNumber = ReadText(image, 0xA431);
            DateTime captured;
            return DateTime.TryParseExact(ReadText(image, 0x9003), "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out captured) ? captured : (DateTime?)null;
        }
    }

    /// <summary>
    /// The image the file shows, as decoded, with its EXIF data.
    /// </summary>
    static Image DecodeWithMetadata(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        byte[] bytes = null;
        int start = 0;
        if (!IsImageFile(path))
        {
            bytes = File.ReadAllBytes(path);
            while (start + 2 < bytes.Length && !(bytes[start] == 0xFF && bytes[start + 1] == 0xD8 && bytes[start + 2] == 0xFF))
            {
                start++;
            }
        }
        try
        {
            // libgdiplus (Mono) reads the EXIF data only of an image loaded from its file.
            return start == 0 ? Image.FromFile(path) : Image.FromStream(new MemoryStream(bytes, start, bytes.Length - start));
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

    static PropertyItem Find(Image image, int id)
    {
        return Array.IndexOf(image.PropertyIdList, id) < 0 ? null : image.GetPropertyItem(id);
    }

    static int ReadShort(Image image, int id, int absent)
    {
        PropertyItem item = Find(image, id);
        return item == null || item.Value.Length < 2 ? absent : BitConverter.ToUInt16(item.Value, 0);
    }

    static float ReadRational(Image image, int id)
    {
        PropertyItem item = Find(image, id);
        if (item == null || item.Value.Length < 8)
        {
            return 0;
        }
        int denominator = BitConverter.ToInt32(item.Value, 4);
        return denominator == 0 ? 0 : (float)BitConverter.ToInt32(item.Value, 0) / denominator;
    }

    static string ReadText(Image image, int id)
    {
        PropertyItem item = Find(image, id);
        return item == null ? null : Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ');
    }

    /// <summary>
    /// Draws the picture's image as the view parameters show it (orientation, crop and its angle,
    /// zoom and pan) at its own size, or scaled down so its longer side is maxSide (when above 0),
    /// and saves it; false when the file shows no image.
    /// </summary>
    internal static bool WriteView(string source, IViewParameters view, string target, int maxSide)
    {
        using (Bitmap image = ReadPreview(source))
        {
            if (image == null)
            {
                return false;
            }
            using (Bitmap oriented = Orient(image, view.orientation))
            {
                RectangleF crop = GetCrop(view.cropLeft, view.cropTop, view.cropRight, view.cropBottom);
                float zoom = Math.Max(view.zoom, 1);
                float width = oriented.Width * crop.Width / zoom;
                float height = oriented.Height * crop.Height / zoom;
                float scale = maxSide > 0 ? Math.Min(1, maxSide / Math.Max(width, height)) : 1;
                using (Bitmap output = new Bitmap(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale))))
                {
                    Render(oriented, output, crop, view.cropAng, zoom, view.panX, view.panY, true);
                    Save(output, target);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The image's brightness as a grey PNG image of its size; false when the file shows no image.
    /// </summary>
    internal static bool WriteDepthMap(string source, string target)
    {
        using (Bitmap image = ReadPreview(source))
        {
            if (image == null)
            {
                return false;
            }
            using (Bitmap depth = new Bitmap(image.Width, image.Height))
            {
                using (Graphics g = Graphics.FromImage(depth))
                using (ImageAttributes grey = new ImageAttributes())
                {
                    grey.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new[] { 0.299f, 0.299f, 0.299f, 0, 0 },
                        new[] { 0.587f, 0.587f, 0.587f, 0, 0 },
                        new[] { 0.114f, 0.114f, 0.114f, 0, 0 },
                        new[] { 0f, 0, 0, 1, 0 },
                        new[] { 0f, 0, 0, 0, 1 }
                    }));
                    g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, grey);
                }
                Save(depth, target);
            }
        }
        return true;
    }

    static void Save(Bitmap image, string target)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
        switch (Path.GetExtension(target).ToLowerInvariant())
        {
            case ".png": image.Save(target, ImageFormat.Png); break;
            case ".tif":
            case ".tiff": image.Save(target, ImageFormat.Tiff); break;
            case ".bmp": image.Save(target, ImageFormat.Bmp); break;
            default: image.Save(target, ImageFormat.Jpeg); break;
        }
    }
}

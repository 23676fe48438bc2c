// Stands in for WriteableBitmapEx's WriteableBitmapExtensions: GetBitmapContext, Crop, Blit and Rotate.
namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        /// <summary>
        /// This stub has only two of WriteableBitmapEx's blend modes; the library's enum has more,
        /// such as Additive, Subtractive, Multiply and Mask.
        /// </summary>
        public enum BlendMode
        {
            /// <summary>
            /// Premultiplied source drawn over the destination.
            /// </summary>
            Alpha,

            /// <summary>
            /// The source replaces the destination.
            /// </summary>
            None
        }

        public static BitmapContext GetBitmapContext(this WriteableBitmap bmp, ReadWriteMode mode = ReadWriteMode.ReadWrite)
        {
            return new BitmapContext(bmp, mode);
        }

        /// <summary>
        /// Copies the part of the bitmap inside region, clipped to the bitmap and truncated to
        /// whole pixels, into a new bitmap of the same format.
        /// </summary>
        public static WriteableBitmap Crop(this WriteableBitmap bmp, Rect region)
        {
            int x = Math.Max((int)region.X, 0);
            int y = Math.Max((int)region.Y, 0);
            int width = Math.Min((int)region.X + (int)region.Width, bmp.PixelWidth) - x;
            int height = Math.Min((int)region.Y + (int)region.Height, bmp.PixelHeight) - y;
            int stride = width * ((bmp.Format.BitsPerPixel + 7) / 8);
            var pixels = new byte[stride * height];
            bmp.CopyPixels(new Int32Rect(x, y, width, height), pixels, stride, 0);
            var result = new WriteableBitmap(width, height, bmp.DpiX, bmp.DpiY, bmp.Format, bmp.Palette);
            result.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
            return result;
        }

        /// <summary>
        /// Draws sourceRect of the 32-bit source into destRect of the 32-bit bitmap, scaled to
        /// nearest pixels; pixels falling outside either bitmap are skipped.
        /// </summary>
        public static unsafe void Blit(this WriteableBitmap bmp, Rect destRect, WriteableBitmap source, Rect sourceRect, BlendMode blendMode)
        {
            int dx = (int)destRect.X, dy = (int)destRect.Y, dw = (int)destRect.Width, dh = (int)destRect.Height;
            int sx = (int)sourceRect.X, sy = (int)sourceRect.Y, sw = (int)sourceRect.Width, sh = (int)sourceRect.Height;
            using (var dst = bmp.GetBitmapContext())
            using (var src = source.GetBitmapContext(ReadWriteMode.ReadOnly))
            {
                for (int y = 0; y < dh; y++)
                {
                    int ty = dy + y;
                    int fy = sy + y * sh / dh;
                    if (ty < 0 || ty >= dst.Height || fy < 0 || fy >= src.Height)
                    {
                        continue;
                    }
                    for (int x = 0; x < dw; x++)
                    {
                        int tx = dx + x;
                        int fx = sx + x * sw / dw;
                        if (tx < 0 || tx >= dst.Width || fx < 0 || fx >= src.Width)
                        {
                            continue;
                        }
                        int color = src.Pixels[fy * src.Width + fx];
                        int index = ty * dst.Width + tx;
                        if (blendMode == BlendMode.Alpha)
                        {
                            int inverse = 255 - ((color >> 24) & 0xFF);
                            int blended = 0;
                            for (int shift = 0; shift < 32; shift += 8)
                            {
                                blended |= (((color >> shift) & 0xFF) + ((dst.Pixels[index] >> shift) & 0xFF) * inverse / 255) << shift;
                            }
                            color = blended;
                        }
                        dst.Pixels[index] = color;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new bitmap turned clockwise by angle degrees, a multiple of 90; any other
        /// angle gives an unturned copy.
        /// </summary>
        public static WriteableBitmap Rotate(this WriteableBitmap bmp, int angle)
        {
            angle = ((angle % 360) + 360) % 360;
            int width = bmp.PixelWidth, height = bmp.PixelHeight;
            int bytes = (bmp.Format.BitsPerPixel + 7) / 8;
            var src = new byte[width * height * bytes];
            bmp.CopyPixels(src, width * bytes, 0);
            var dst = new byte[src.Length];
            bool swap = angle == 90 || angle == 270;
            int newWidth = swap ? height : width, newHeight = swap ? width : height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int nx = x, ny = y;
                    if (angle == 90)
                    {
                        nx = height - 1 - y;
                        ny = x;
                    }
                    else if (angle == 180)
                    {
                        nx = width - 1 - x;
                        ny = height - 1 - y;
                    }
                    else if (angle == 270)
                    {
                        nx = y;
                        ny = width - 1 - x;
                    }
                    Array.Copy(src, (y * width + x) * bytes, dst, (ny * newWidth + nx) * bytes, bytes);
                }
            }
            var result = new WriteableBitmap(newWidth, newHeight, swap ? bmp.DpiY : bmp.DpiX, swap ? bmp.DpiX : bmp.DpiY, bmp.Format, bmp.Palette);
            result.WritePixels(new Int32Rect(0, 0, newWidth, newHeight), dst, newWidth * bytes, 0);
            return result;
        }
    }
}

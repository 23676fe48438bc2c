// Stands in for WriteableBitmapEx's BitmapFactory and BitmapContext: direct access to a 32-bit bitmap's pixels.
namespace System.Windows.Media.Imaging
{
    public enum ReadWriteMode
    {
        ReadOnly,
        ReadWrite
    }

    public static class BitmapFactory
    {
        public static WriteableBitmap New(int pixelWidth, int pixelHeight)
        {
            return new WriteableBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32, null);
        }
    }

    /// <summary>
    /// Keeps a 32-bit bitmap locked while open, its pixels one int each, row by row. Disposing a
    /// ReadWrite context marks the whole bitmap changed.
    /// </summary>
    public unsafe class BitmapContext : IDisposable
    {
        private readonly WriteableBitmap _bitmap;
        private readonly ReadWriteMode _mode;

        public BitmapContext(WriteableBitmap bitmap, ReadWriteMode mode)
        {
            _bitmap = bitmap;
            _mode = mode;
            bitmap.Lock();
            Pixels = (int*)bitmap.BackBuffer;
            Width = bitmap.PixelWidth;
            Height = bitmap.PixelHeight;
        }

        public int* Pixels { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Dispose()
        {
            if (_mode == ReadWriteMode.ReadWrite)
            {
                _bitmap.AddDirtyRect(new Int32Rect(0, 0, Width, Height));
            }
            _bitmap.Unlock();
        }
    }
}

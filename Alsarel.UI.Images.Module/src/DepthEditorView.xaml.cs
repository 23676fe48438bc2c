using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The picture's depth map, painted over with strokes whose grey level is the depth they
    /// set. The strokes are the undo stack; undone strokes wait on the redo stack.
    /// </summary>
    public partial class DepthEditorView : UserControl, IDepthEditorView
    {
        public DepthEditorView()
        {
            this.InitializeComponent();
            this.inkCanvas.CompositeImage = this.compositeGrid;
        }

        public IDepthEditorViewModel ViewModel
        {
            get { return this.DataContext as IDepthEditorViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// The view is shown whole, so there is no zoom to keep.
        /// </summary>
        public void Clear(bool resetZoom = true)
        {
            this.inkCanvas.Strokes.Clear();
            this._redoStrokes.Clear();
            this.UpdateStrokes();
        }

        public void Undo()
        {
            if (this.inkCanvas.Strokes.Count > 0)
            {
                Stroke stroke = this.inkCanvas.Strokes[this.inkCanvas.Strokes.Count - 1];
                this.inkCanvas.Strokes.Remove(stroke);
                this._redoStrokes.Push(stroke);
                this.UpdateStrokes();
            }
        }

        /// <summary>
        /// Strokes keep the grey level they were drawn with, so the contrast needs no change.
        /// </summary>
        public void Redo(bool autoContrastOn, float colormin, float colormax)
        {
            if (this._redoStrokes.Count > 0)
            {
                this.inkCanvas.Strokes.Add(this._redoStrokes.Pop());
                this.UpdateStrokes();
            }
        }

        public void SetRenderer(DepthBrush db)
        {
            this.inkCanvas.SetCustomDynamicRenderer(db);
        }

        /// <summary>
        /// The depth map with the strokes on it, at the depth map's size.
        /// </summary>
        public WriteableBitmap GetCompositeImage()
        {
            int width = (int)this.depthImage.Width;
            int height = (int)this.depthImage.Height;
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            target.Render(this.compositeGrid);
            return new WriteableBitmap(target);
        }

        public void ColorPicking(bool pickingColor)
        {
            this._picking = pickingColor;
            this._temporaryPicker = false;
            this.inkCanvas.EditingMode = pickingColor ? InkCanvasEditingMode.None : InkCanvasEditingMode.Ink;
        }

        /// <summary>
        /// The lowest and highest grey level of the strokes.
        /// </summary>
        public void GetStrokeHistogram(ref float sMin, ref float sMax)
        {
            foreach (Stroke stroke in this.inkCanvas.Strokes)
            {
                byte level = stroke.DrawingAttributes.Color.R;
                sMin = level < sMin ? level : sMin;
                sMax = level > sMax ? level : sMax;
            }
        }

        /// <summary>
        /// Saved in grey levels, as depth maps are.
        /// </summary>
        public void SavePNG(string picPath)
        {
            WriteableBitmap composite = this.GetCompositeImage();
            if (composite != null)
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(new FormatConvertedBitmap(composite, PixelFormats.Gray8, null, 0)));
                using (var stream = File.Create(picPath))
                {
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// A picker held on for a moment: a pick leaves the editor's mode as it was.
        /// </summary>
        public void SetTemporaryPicker(bool isOn)
        {
            this.ColorPicking(isOn);
            this._temporaryPicker = isOn;
        }

        public void UpdateBrush()
        {
            this.inkCanvas.SetBrushParams(this.ViewModel.BrushSettings);
        }

        private void UpdateStrokes()
        {
            this.ViewModel.UpdateStrokes(this.inkCanvas.Strokes.Count, this._redoStrokes.Count);
        }

        /// <summary>
        /// The blur brush blurs the picture the editor shows, so it takes each new one.
        /// </summary>
        private void depthImage_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            this.inkCanvas.UpdateCompositeBrush(this.inkCanvas.GetImageBrush(this.depthImage.Source));
        }

        private void inkCanvas_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            this._redoStrokes.Clear();
            this.UpdateStrokes();
        }

        /// <summary>
        /// While picking, a click takes the depth under it as the brush's depth.
        /// </summary>
        private void compositeGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this._picking)
            {
                return;
            }
            e.Handled = true;
            WriteableBitmap composite = this.GetCompositeImage();
            Point p = e.GetPosition(this.compositeGrid);
            if (composite != null && p.X >= 0 && p.Y >= 0 && p.X < composite.PixelWidth && p.Y < composite.PixelHeight)
            {
                var bgra = new byte[4];
                composite.CopyPixels(new Int32Rect((int)p.X, (int)p.Y, 1, 1), bgra, 4, 0);
                this.ViewModel.PrimaryColor = bgra[2];
            }
            if (!this._temporaryPicker)
            {
                this.ViewModel.PictureMode = PictureMode.Normal;
            }
        }

        private readonly Stack<Stroke> _redoStrokes = new Stack<Stroke>();
        private bool _picking;
        private bool _temporaryPicker;
    }
}

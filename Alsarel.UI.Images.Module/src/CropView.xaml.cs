using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The crop frame over the picture: its edges and corners are dragged, or the whole frame is
    /// moved; the view model keeps the frame in the picture and in its aspect.
    /// </summary>
    public partial class CropView : UserControl, ICropView
    {
        public CropView()
        {
            this.InitializeComponent();
        }

        public ICropViewModel ViewModel
        {
            get { return this.DataContext as ICropViewModel; }
            set { this.DataContext = value; }
        }

        private void CropView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.ViewDim = new Point(this.cropCanvas.ActualWidth, this.cropCanvas.ActualHeight);
            }
        }

        private void edgeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this._edgeDragged = (EdgeDragged)Enum.Parse(typeof(EdgeDragged), (string)((Thumb)sender).Tag);
        }

        /// <summary>
        /// An edge dragged past the opposite one carries on as that edge.
        /// </summary>
        private void edgeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this._edgeDragged = this.ViewModel.DragEdge(this._edgeDragged, new Point(e.HorizontalChange, e.VerticalChange));
        }

        private void moveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var offset = new Vector(e.HorizontalChange, e.VerticalChange);
            this.ViewModel.UpdateCropRect(this.ViewModel.ViewTopLeft + offset, this.ViewModel.ViewBottomRight + offset);
        }

        private EdgeDragged _edgeDragged;
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using NG.Player;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The animation of the picture shown: its keyframes, their effects and the playhead, which
    /// moves the picture view's renderer through the animation.
    /// </summary>
    public partial class TimelineView : UserControl, ITimelineView, IDisposable
    {
        public TimelineView()
        {
            this.InitializeComponent();
        }

        public IPictureViewModel ViewModel
        {
            get { return this.DataContext as IPictureViewModel; }
            set { this.DataContext = value; }
        }

        public INitroRenderer Renderer { get; set; }

        public void UpdatePlayhead()
        {
            if (this.Renderer != null && this.ViewModel != null)
            {
                this.Renderer.CurrentAnimationTime = this.ViewModel.PlayheadPosition;
            }
        }

        /// <summary>
        /// A keyframe starts when the frames before it have taken their time.
        /// </summary>
        public void SeekToKeyframe(IAnimationFrame kf)
        {
            IPicture picture = this.ViewModel == null ? null : this.ViewModel.CurrentPicture;
            if (kf == null || picture == null || picture.Animation == null)
            {
                return;
            }
            float time = 0;
            foreach (IAnimationFrame frame in picture.Animation.AnimationFrames)
            {
                if (frame == kf)
                {
                    break;
                }
                time += frame.TimeOffset;
            }
            this.ViewModel.PlayheadPosition = time;
            this.UpdatePlayhead();
            this.framesList.ScrollIntoView(kf);
        }

        /// <summary>
        /// Moving the playhead by hand shows that moment of the animation; while it plays, the
        /// renderer moves the playhead.
        /// </summary>
        private void playhead_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.Renderer != null && !this.Renderer.IsPlayingAnimation())
            {
                this.Renderer.CurrentAnimationTime = (float)e.NewValue;
            }
        }

        public void Dispose()
        {
            this.Renderer = null;
            this.DataContext = null;
        }
    }
}

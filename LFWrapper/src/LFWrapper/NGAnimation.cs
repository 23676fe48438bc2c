/*
 * Wraps a picture's stored animation frame records as observable frame objects and writes every
 * change back into the picture's record and the library file. NGAnimation makes one
 * NGAnimationFrame per record, and any change to its frame collection rebuilds the record list
 * through Store. A frame's property setter instead edits its own record in place and calls
 * FrameChanged, which saves and raises Duration. ViewAt turns the frame list into view values for
 * a given time by interpolating between neighbouring frames.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// A picture's animation: its frames in order, each lasting its TimeOffset, so the animation
    /// lasts their sum. Changes are kept in the picture's record once PersistAnimation (or another
    /// change of the picture) writes the library file.
    /// </summary>
    public class NGAnimation : NativeModelBase, IAnimation
    {
        readonly NGPicture m_picture;
        readonly ObservableNativeCollection<IAnimationFrame> m_frames;

        internal NGAnimation(NGPicture picture)
        {
            m_picture = picture;
            List<IAnimationFrame> frames = new List<IAnimationFrame>();
            // A record with no Animation list gives an animation with no frames; the null stays in
            // the record until Store replaces it.
            foreach (AnimationFrameRecord record in picture.m_record.Animation ?? new List<AnimationFrameRecord>())
            {
                frames.Add(new NGAnimationFrame(this, record));
            }
            m_frames = new ObservableNativeCollection<IAnimationFrame>(frames);
            RegisterObservableCollection("AnimationFrames", m_frames);
            // The handler is attached only after the collection is filled from the records, so
            // loading frames does not run Store or write the file.
            m_frames.CollectionChanged += OnFramesChanged;
        }

        public virtual IPicture Picture { get { return m_picture; } }

        public virtual float Duration
        {
            get
            {
                // Sums every frame's TimeOffset: offsets 2, 1.5 and 0 give 3.5, and no frames give
                // 0.
                float duration = 0;
                foreach (IAnimationFrame frame in m_frames)
                {
                    duration += frame.TimeOffset;
                }
                return duration;
            }
        }

        public virtual int AnimationFrameCount { get { return m_frames.Count; } }
        public virtual IObservableNativeCollection<IAnimationFrame> AnimationFrames { get { return m_frames; } }

        public virtual IEnumerator<IAnimationFrame> GetAnimationFramesEnumerator()
        {
            return m_frames.GetEnumerator();
        }

        /// <summary>
        /// Makes the frame and inserts it at index (-1 appends).
        /// </summary>
        public virtual IAnimationFrame CreateAnimationFrame(IPicture picture, NGPoint panPoint, float zoomFactor, float focusLambda, NGPoint focusPoint, NGPoint perspectivePoint, NGAnimationEffect effect, float timeOffset, int index)
        {
            // A new frame gets a fresh id of 32 hex digits, and each point is stored as a
            // two-element [x, y] array.
            AnimationFrameRecord record = new AnimationFrameRecord
            {
                Id = Guid.NewGuid().ToString("N"),
                Effect = effect,
                TimeOffset = timeOffset,
                ZoomFactor = zoomFactor,
                FocusLambda = focusLambda,
                PanPoint = NGAnimationFrame.ToArray(panPoint),
                FocusPoint = NGAnimationFrame.ToArray(focusPoint),
                PerspectivePoint = NGAnimationFrame.ToArray(perspectivePoint)
            };
            NGAnimationFrame frame = new NGAnimationFrame(this, record);
            // Inserting through the collection fires OnFramesChanged, which puts the new record
            // into the picture's record and writes the library file.
            InsertAnimationFrame(index, frame);
            return frame;
        }

        public virtual void AddAnimationFrame(IAnimationFrame item)
        {
            InsertAnimationFrame(-1, item);
        }

        public virtual void InsertAnimationFrame(int index, IAnimationFrame item)
        {
            // Any IAnimationFrame is accepted here, but Store writes only NGAnimationFrame
            // instances to the record.
            m_frames.Insert(index, item);
        }

        public virtual bool RemoveAnimationFrame(IAnimationFrame item)
        {
            return m_frames.Remove(item);
        }

        public virtual void ResetFrames()
        {
            // Clearing fires OnFramesChanged, so Store writes an empty Animation list, not null.
            m_frames.Clear();
        }

        /// <summary>
        /// The picture's view at time: each frame lasts its TimeOffset, during which zoom, pan,
        /// focus and perspective move on to the next frame's; the last frame holds.
        /// </summary>
        internal IViewParameters ViewAt(float time)
        {
            // Only zoom, pan, focus and perspective are set below; orientation and the other
            // fields keep the picture's own values. With no frames the loop never runs and these
            // values come back unchanged.
            IViewParameters view = m_picture.ViewParameters;
            // Works on a snapshot, so the walk sees one fixed frame order.
            List<IAnimationFrame> frames = new List<IAnimationFrame>(m_frames);
            float start = 0;
            for (int i = 0; i < frames.Count; i++)
            {
                IAnimationFrame frame = frames[i];
                // Picks the frame whose span from start to start + TimeOffset holds time, or else
                // the last frame. With offsets 2, 3 and 1 at time 3, frame 0 covers 0 to 2, so
                // frame 1 is chosen and frame 2 is its next.
                if (time < start + frame.TimeOffset || i == frames.Count - 1)
                {
                    IAnimationFrame next = i + 1 < frames.Count ? frames[i + 1] : frame;
                    // The fraction is clamped to 0..1, and a frame of zero length uses 0. In the
                    // example, t = (3 - 2) / 3 = 1/3, so a zoom going from 1 to 4 gives 2. The
                    // last frame is its own next, so its values hold.
                    float t = frame.TimeOffset > 0 ? Math.Max(0, Math.Min(1, (time - start) / frame.TimeOffset)) : 0;
                    view.zoom = Lerp(frame.ZoomFactor, next.ZoomFactor, t);
                    view.panX = Lerp(frame.PanPoint.m_x, next.PanPoint.m_x, t);
                    view.panY = Lerp(frame.PanPoint.m_y, next.PanPoint.m_y, t);
                    view.focus = Lerp(frame.FocusLambda, next.FocusLambda, t);
                    view.perspectiveU = Lerp(frame.PerspectivePoint.m_x, next.PerspectivePoint.m_x, t);
                    view.perspectiveV = Lerp(frame.PerspectivePoint.m_y, next.PerspectivePoint.m_y, t);
                    break;
                }
                // Moves start to the beginning of the next frame's span.
                start += frame.TimeOffset;
            }
            return view;
        }

        static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        /// <summary>
        /// Any add, remove or clear rewrites the whole record list and writes the file, then raises
        /// the count and Duration.
        /// </summary>
        void OnFramesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Store();
            this.Raise("AnimationFrameCount");
            this.Raise("Duration");
        }

        /// <summary>
        /// Puts the frames into the picture's record and writes the library file.
        /// </summary>
        internal void Store()
        {
            // Rebuilds the list in the collection's order, reusing each frame's own record object.
            List<AnimationFrameRecord> records = new List<AnimationFrameRecord>();
            foreach (IAnimationFrame frame in m_frames)
            {
                NGAnimationFrame stored = frame as NGAnimationFrame;
                if (stored != null)
                {
                    records.Add(stored.m_record);
                }
            }
            m_picture.m_record.Animation = records;
            m_picture.m_library.Save();
        }

        /// <summary>
        /// A frame's setter has already changed a record that Store put in the picture's list, so
        /// saving is enough. Duration is raised for every frame change, not just TimeOffset.
        /// </summary>
        internal void FrameChanged()
        {
            m_picture.m_library.Save();
            this.Raise("Duration");
        }
    }

    /// <summary>
    /// One frame of an animation; each change is written to the library file.
    /// </summary>
    public class NGAnimationFrame : NativeModelBase, IAnimationFrame
    {
        readonly NGAnimation m_animation;
        internal readonly AnimationFrameRecord m_record;

        internal NGAnimationFrame(NGAnimation animation, AnimationFrameRecord record)
        {
            m_animation = animation;
            m_record = record;
        }

        internal static float[] ToArray(NGPoint point)
        {
            return new[] { point.m_x, point.m_y };
        }

        static NGPoint ToPoint(float[] values)
        {
            // A missing or short array reads as a default point.
            return values == null || values.Length < 2 ? new NGPoint() : new NGPoint { m_x = values[0], m_y = values[1] };
        }

        void Changed(string propertyName)
        {
            // Listeners are told before the library file is written.
            this.Raise(propertyName);
            m_animation.FrameChanged();
        }

        public virtual string Id { get { return m_record.Id; } }
        public virtual NGAnimationEffect AnimationEffect { get { return m_record.Effect; } set { m_record.Effect = value; Changed("AnimationEffect"); } }
        /// <summary>
        /// Each read builds a new point from the array, and each write replaces the array.
        /// </summary>
        public virtual NGPoint PanPoint { get { return ToPoint(m_record.PanPoint); } set { m_record.PanPoint = ToArray(value); Changed("PanPoint"); } }
        public virtual float ZoomFactor { get { return m_record.ZoomFactor; } set { m_record.ZoomFactor = value; Changed("ZoomFactor"); } }
        public virtual float TimeOffset { get { return m_record.TimeOffset; } set { m_record.TimeOffset = value; Changed("TimeOffset"); } }
        public virtual float FocusLambda { get { return m_record.FocusLambda; } set { m_record.FocusLambda = value; Changed("FocusLambda"); } }
        public virtual NGPoint FocusPoint { get { return ToPoint(m_record.FocusPoint); } set { m_record.FocusPoint = ToArray(value); Changed("FocusPoint"); } }
        public virtual NGPoint PerspectivePoint { get { return ToPoint(m_record.PerspectivePoint); } set { m_record.PerspectivePoint = ToArray(value); Changed("PerspectivePoint"); } }
    }
}

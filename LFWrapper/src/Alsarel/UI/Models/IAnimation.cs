/*
 * An observable animation tied to one picture: a duration and an observable, ordered collection of
 * frames. Each frame carries pan, zoom, focus, perspective, an effect and a time offset.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

namespace Alsarel.UI.Models {
    public interface IAnimation : INotifyPropertyChanged {
        IPicture Picture { get; }
        float Duration { get; }
        int AnimationFrameCount { get; }

        LFWrapper.IObservableNativeCollection<IAnimationFrame> AnimationFrames { get; }
        IEnumerator<IAnimationFrame> GetAnimationFramesEnumerator();
      
        /// <summary>
        /// Builds a frame from explicit view values and a time offset; adding or inserting a frame
        /// is a separate call that takes the created frame.
        /// </summary>
        IAnimationFrame CreateAnimationFrame(
            IPicture picture,
            NGPoint panPoint,
            float zoomFactor,
            float focusLambda,
            NGPoint focusPoint,
            NGPoint perspectivePoint,
            NGAnimationEffect effect,
            float timeOffset,
            int index);
        void AddAnimationFrame(IAnimationFrame item);
        void InsertAnimationFrame(int index, IAnimationFrame item);
        bool RemoveAnimationFrame(IAnimationFrame item);
        void ResetFrames();
    }
}

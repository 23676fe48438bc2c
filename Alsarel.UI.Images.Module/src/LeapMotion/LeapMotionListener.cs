using System;
using Leap;
using System.Linq;

namespace Alsarel.UI.Images.Module.LeapMotion
{
    public class LeapMotionListener : Leap.Listener
    {
        public event Action<Vector, bool, float, HandList> OnPointablesReceived;
        public event Action<GestureList> OnGestureMade;

        /// <summary>
        /// Frame timestamps, compared to limit how often frames are processed.
        /// </summary>
        long _now;
        long _previous;
        long _timeDifference;

        private int _pointableId;
        readonly FrameAverages _frameAverages;
        /// <summary>
        /// Every gesture type the SDK enumerates is enabled when the device connects, so
        /// OnGestureMade can receive any of them.
        /// </summary>
        public override void OnConnect(Controller controller)
        {
            foreach (Gesture.GestureType value in Enum.GetValues(typeof(Gesture.GestureType)))
            {
                controller.EnableGesture(value);
            }
        }

        public LeapMotionListener()
        {
            // Increase the number of items in the frame queue to process more data
            _frameAverages = new FrameAverages(200, 3);
        }

        public override void OnFrame(Controller controller)
        {
            using (Frame frame = controller.Frame())
            {
                _now = frame.Timestamp;
                // With _previous starting at 0, the first frame that has hands always passes the
                // interval check.
                _timeDifference = _now - _previous;
                // only check if we have some hands showing up and if enough time has passed since the last
                // measurement
                if (frame.Hands.IsEmpty || _timeDifference < 5000)
                {
                    return;
                }

                // get the new frame
                _previous = frame.Timestamp;

                // try and find by id the previously stored pointable id - aka the primary pointable
                // if it doesn't exist, or none has been assigned yet get the front most one
                var pointableExists = _pointableId != 0 && frame.Pointables.Any(x => x.Id == _pointableId);
                if (!pointableExists)
                {
                    _pointableId = frame.Pointables.Frontmost.Id;
                }

                // get pointable from stored id
                Pointable primary = frame.Pointable(_pointableId);


                // add primary pointable to the queue
                _frameAverages.Add((int)primary.Width);
                // Must run after Add so the new width is included in the deltas read by
                // AverageWithinRange below.
                _frameAverages.Recalculate();

                if (frame.Gestures().Count > 0 && OnGestureMade != null)
                {
                    OnGestureMade(frame.Gestures());
                }
                if (frame.Pointables.Count > 0 && OnPointablesReceived != null)
                {
                    Vector interactionBoxPositionVector = frame.InteractionBox.NormalizePoint(primary.StabilizedTipPosition);
                    OnPointablesReceived(interactionBoxPositionVector, primary.IsFinger, (float)_frameAverages.AverageWithinRange(), frame.Hands);
                }
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Alsarel.UI.Common.Behaviors
{
    /// <summary>
    /// Attached to a slider: StartDragCommand and EndDragCommand run with the slider as parameter
    /// when its thumb drag starts and ends, and the Needs...Preview flags tell the view model which
    /// preview to show during the drag.
    /// </summary>
    public static class SliderDragBehaviors
    {
        /// <summary>
        /// The three Needs... flags are only stored on the element. Nothing in this class reads
        /// them.
        /// </summary>
        public static readonly DependencyProperty NeedsPreviewProperty =
            DependencyProperty.RegisterAttached("NeedsPreview", typeof(bool), typeof(SliderDragBehaviors), new PropertyMetadata(false));

        public static readonly DependencyProperty NeedsCpuPreviewProperty =
            DependencyProperty.RegisterAttached("NeedsCpuPreview", typeof(bool), typeof(SliderDragBehaviors), new PropertyMetadata(false));

        public static readonly DependencyProperty NeedsVirtualCameraPreviewProperty =
            DependencyProperty.RegisterAttached("NeedsVirtualCameraPreview", typeof(bool), typeof(SliderDragBehaviors), new PropertyMetadata(false));

        public static readonly DependencyProperty StartDragCommandProperty =
            DependencyProperty.RegisterAttached("StartDragCommand", typeof(ICommand), typeof(SliderDragBehaviors), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty EndDragCommandProperty =
            DependencyProperty.RegisterAttached("EndDragCommand", typeof(ICommand), typeof(SliderDragBehaviors), new PropertyMetadata(null, OnCommandChanged));

        public static bool GetNeedsPreview(DependencyObject obj) { return (bool)obj.GetValue(NeedsPreviewProperty); }
        public static void SetNeedsPreview(DependencyObject obj, bool value) { obj.SetValue(NeedsPreviewProperty, value); }

        public static bool GetNeedsCpuPreview(DependencyObject obj) { return (bool)obj.GetValue(NeedsCpuPreviewProperty); }
        public static void SetNeedsCpuPreview(DependencyObject obj, bool value) { obj.SetValue(NeedsCpuPreviewProperty, value); }

        public static bool GetNeedsVirtualCameraPreview(DependencyObject obj) { return (bool)obj.GetValue(NeedsVirtualCameraPreviewProperty); }
        public static void SetNeedsVirtualCameraPreview(DependencyObject obj, bool value) { obj.SetValue(NeedsVirtualCameraPreviewProperty, value); }

        public static ICommand GetStartDragCommand(DependencyObject obj) { return (ICommand)obj.GetValue(StartDragCommandProperty); }
        public static void SetStartDragCommand(DependencyObject obj, ICommand value) { obj.SetValue(StartDragCommandProperty, value); }

        public static ICommand GetEndDragCommand(DependencyObject obj) { return (ICommand)obj.GetValue(EndDragCommandProperty); }
        public static void SetEndDragCommand(DependencyObject obj, ICommand value) { obj.SetValue(EndDragCommandProperty, value); }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            // Runs when either property gets its first command. The removes below keep one handler
            // per event even though this branch runs again for the second property. A later
            // change, including one back to null, leaves the handlers attached, and Execute skips
            // a null command.
            if (element != null && e.OldValue == null && e.NewValue != null)
            {
                // Handlers are added once per element; the commands are read when the drag happens.
                element.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted));
                element.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
                element.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted));
                element.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
            }
        }

        private static void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // sender is the element the handler is attached to, the slider, not the thumb that
            // raised the drag.
            Execute(GetStartDragCommand((DependencyObject)sender), sender);
        }

        private static void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Execute(GetEndDragCommand((DependencyObject)sender), sender);
        }

        private static void Execute(ICommand command, object slider)
        {
            // A command that refuses either call is skipped without notice, so start and end calls
            // need not come in pairs.
            if (command != null && command.CanExecute(slider))
            {
                command.Execute(slider);
            }
        }
    }
}

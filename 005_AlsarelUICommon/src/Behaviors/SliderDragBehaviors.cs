using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Alsarel.UI.Common.Behaviors
{
	/// <summary>
	/// Attached behaviour of the adjustment sliders. The Needs*Preview flags tell the view model
	/// which preview mode a drag on the slider enters. StartDragCommand and EndDragCommand run with
	/// the control as parameter when a thumb drag inside it starts and completes.
	/// </summary>
	public static class SliderDragBehaviors
	{
		public static readonly DependencyProperty NeedsPreviewProperty =
		DependencyProperty.RegisterAttached("NeedsPreview", typeof(bool), typeof(SliderDragBehaviors), new UIPropertyMetadata(false));

		public static readonly DependencyProperty NeedsCpuPreviewProperty =
		DependencyProperty.RegisterAttached("NeedsCpuPreview", typeof(bool), typeof(SliderDragBehaviors), new UIPropertyMetadata(false));

		public static readonly DependencyProperty NeedsVirtualCameraPreviewProperty =
		DependencyProperty.RegisterAttached("NeedsVirtualCameraPreview", typeof(bool), typeof(SliderDragBehaviors), new UIPropertyMetadata(false));

		public static readonly DependencyProperty StartDragCommandProperty =
		DependencyProperty.RegisterAttached("StartDragCommand", typeof(ICommand), typeof(SliderDragBehaviors), new UIPropertyMetadata(null, OnDragCommandChanged));

		public static readonly DependencyProperty EndDragCommandProperty =
		DependencyProperty.RegisterAttached("EndDragCommand", typeof(ICommand), typeof(SliderDragBehaviors), new UIPropertyMetadata(null, OnDragCommandChanged));

		public static bool GetNeedsPreview(DependencyObject obj)
		{
			return (bool)obj.GetValue(NeedsPreviewProperty);
		}

		public static void SetNeedsPreview(DependencyObject obj, bool value)
		{
			obj.SetValue(NeedsPreviewProperty, value);
		}

		public static bool GetNeedsCpuPreview(DependencyObject obj)
		{
			return (bool)obj.GetValue(NeedsCpuPreviewProperty);
		}

		public static void SetNeedsCpuPreview(DependencyObject obj, bool value)
		{
			obj.SetValue(NeedsCpuPreviewProperty, value);
		}

		public static bool GetNeedsVirtualCameraPreview(DependencyObject obj)
		{
			return (bool)obj.GetValue(NeedsVirtualCameraPreviewProperty);
		}

		public static void SetNeedsVirtualCameraPreview(DependencyObject obj, bool value)
		{
			obj.SetValue(NeedsVirtualCameraPreviewProperty, value);
		}

		public static ICommand GetStartDragCommand(DependencyObject obj)
		{
			return (ICommand)obj.GetValue(StartDragCommandProperty);
		}

		public static void SetStartDragCommand(DependencyObject obj, ICommand value)
		{
			obj.SetValue(StartDragCommandProperty, value);
		}

		public static ICommand GetEndDragCommand(DependencyObject obj)
		{
			return (ICommand)obj.GetValue(EndDragCommandProperty);
		}

		public static void SetEndDragCommand(DependencyObject obj, ICommand value)
		{
			obj.SetValue(EndDragCommandProperty, value);
		}

		static void OnDragCommandChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = depObj as UIElement;
			if (element == null)
				return;

			// Removing first keeps one handler whichever of the two commands is set.
			element.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted));
			element.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
			element.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted));
			element.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
		}

		static void OnDragStarted(object sender, DragStartedEventArgs e)
		{
			Execute(GetStartDragCommand((DependencyObject)sender), sender);
		}

		static void OnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			Execute(GetEndDragCommand((DependencyObject)sender), sender);
		}

		internal static void Execute(ICommand command, object control)
		{
			if (command != null && command.CanExecute(control))
				command.Execute(control);
		}
	}
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Alsarel.UI.Common.Behaviors;

namespace Alsarel.UI.Common.Controls.ColorPicker
{
	/// <summary>
	/// Button showing SelectedColor; a click opens the colour dialog. A chosen colour is set
	/// between the SliderDragBehaviors start and end drag commands, so it is committed as one edit,
	/// as a slider drag is.
	/// </summary>
	public class ColorPickerButton : Button
	{
		public static readonly DependencyProperty SelectedColorProperty =
		DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPickerButton),
		new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

		public ColorPickerButton()
		{
			Background = new SolidColorBrush(SelectedColor);
		}

		public Color SelectedColor
		{
			get { return (Color)GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		static void OnSelectedColorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			((ColorPickerButton)depObj).Background = new SolidColorBrush((Color)e.NewValue);
		}

		protected override void OnClick()
		{
			base.OnClick();
			Color color = SelectedColor;
			using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
			{
				dialog.FullOpen = true;
				dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					Execute(SliderDragBehaviors.GetStartDragCommand(this));
					SelectedColor = Color.FromArgb(255, dialog.Color.R, dialog.Color.G, dialog.Color.B);
					Execute(SliderDragBehaviors.GetEndDragCommand(this));
				}
			}
		}

		void Execute(ICommand command)
		{
			if (command != null && command.CanExecute(this))
				command.Execute(this);
		}
	}
}

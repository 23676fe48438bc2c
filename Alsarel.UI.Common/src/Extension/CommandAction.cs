/*
 * Blend trigger action that, when its trigger fires, executes the bound Command with the Parameter
 * property's value. The argument the trigger passes to Invoke is ignored, and a null Command makes
 * firing do nothing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Alsarel.UI.Common.Extension
{
    public class CommandAction : TargetedTriggerAction<UIElement>
    {
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Registered with null metadata, so the default is null and no change callback runs.
        /// </summary>
        public static DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandAction), null);


        public object Parameter
        {
            get
            {
                return GetValue(ParameterProperty);
            }
            set
            {
                SetValue(ParameterProperty, value);
            }
        }
        public static DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(object), typeof(CommandAction), null);

        protected override void Invoke(object parameter)
        {
            if (this.Command != null)
            {
                this.Command.Execute(this.Parameter);
            }
        }

    }
}

/*
 * Generic Prism DelegateCommand subclass that adds no behaviour and passes its execute action and
 * optional can-execute predicate straight to the base constructors.
 */
using Microsoft.Practices.Prism.Commands;
using System;


namespace Alsarel.UI.Common
{
    public class AppCommand<T> : DelegateCommand<T>
    {
        public AppCommand(Action<T> actionMethod)
            : base(actionMethod)
        {
        }
        public AppCommand(Action<T> actionMethod, Func<T, bool> canExecuteMethod)
            : base(actionMethod, canExecuteMethod)
        {
        }
    }
}

// Stands in for Prism 4's DelegateCommand<T> (Microsoft.Practices.Prism.Commands).
using System;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        /// <summary>
        /// The dispatcher of the creating thread, if it has one; CanExecuteChanged is raised on it.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.FromThread(Thread.CurrentThread);

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// A null executeMethod or canExecuteMethod is accepted here, and a null canExecuteMethod
        /// means the command can always run; Prism's DelegateCommand&lt;T&gt; throws
        /// ArgumentNullException for either.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod((T)parameter);
        }

        public void Execute(object parameter)
        {
            _executeMethod((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            if (_dispatcher != null && !_dispatcher.CheckAccess())
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(RaiseCanExecuteChanged));
                return;
            }
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

// Stand-in for Prism.Core: commands that run a delegate.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        /// <summary>
        /// Null delegates are accepted here, where Prism throws ArgumentNullException.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Never raised in this stub; Prism's DelegateCommand raises it through
        /// RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void Execute()
        {
            _executeMethod();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return _canExecuteMethod();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            _executeMethod((T)parameter);
        }
    }
}

// Stand-in for the host's ManagedCommon command class.
using System;
using System.Windows.Input;

namespace ManagedCommon.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> m_execute;
        private readonly Func<T, bool> m_canExecute;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            m_execute = executeMethod;
            m_canExecute = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            if (m_execute != null)
            {
                m_execute((T)parameter);
            }
        }
    }
}

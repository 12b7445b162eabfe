/*
 * Adapts one action to ICommand; the command can always run, and the parameter given to Execute is
 * ignored.
 */
using System;
using System.Windows.Input;

namespace ALRATO.Views.AvaloniaUI
{
    public class SimpleCommand : ICommand
    {
        private readonly Action mExecAction;

        public SimpleCommand(Action execAction)
        {
            // A null action is rejected here, so Execute needs no check.
            mExecAction = execAction ?? throw new ArgumentNullException(nameof(execAction));
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            mExecAction();
        }

        public event EventHandler CanExecuteChanged;
    }
}

/*
 * ICommand driven by two assignable delegates. Without CanExecuteHandler the command is always
 * executable, and without ExecuteHandler Execute does nothing.
 */
using System;
using System.Windows.Input;
namespace Days.LrdUtility
{
    public class DelegateCommand : ICommand
    {
        public Action<object> ExecuteHandler { get; set; }
        public Predicate<object> CanExecuteHandler { get; set; }
        public bool CanExecute(object parameter)
        {
            if (this.CanExecuteHandler != null)
                return this.CanExecuteHandler(parameter);
            return true;
        }
        public void Execute(object parameter)
        {
            if (this.ExecuteHandler != null)
                this.ExecuteHandler(parameter);
            
            // Raised after each Execute so bound controls query CanExecute again.
            this.RaiseCanExecuteChanged();
        }
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }
        public event System.EventHandler CanExecuteChanged = null;
    }
}

/*
 * Runs an ICommand at the moment it is assigned through the attached CommandExecutor property, so
 * a binding can fire a command each time its bound value changes.
 */
using System.Windows;

namespace SetUp.ViewModel
{
    public static class ItemSelectionChange
    {
        public static readonly DependencyProperty CommandExecutorProperty =
            DependencyProperty.RegisterAttached("CommandExecutor", typeof(object), typeof(ItemSelectionChange), new PropertyMetadata(CommandExecutorPropertyChanged));

        public static void SetCommandExecutor(DependencyObject d, object value)
        {
            d.SetValue(CommandExecutorProperty, value);
        }

        public static object GetCommandExecutor(DependencyObject d)
        {
            return d.GetValue(CommandExecutorProperty);
        }

        private static void CommandExecutorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // A value that is not an ICommand, including null when the property is cleared, is
            // ignored. Both CanExecute and Execute receive a new throwaway object, so the command
            // cannot use its parameter. Assigning the same instance again does not run it, because
            // the callback fires only on change.
            var command = args.NewValue as System.Windows.Input.ICommand;

            if (command != null && command.CanExecute(new object()))
            {
                command.Execute(new object());
            }
        }
    }
}

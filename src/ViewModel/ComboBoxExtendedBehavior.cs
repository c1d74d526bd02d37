/*
 * Lets XAML turn on, per ComboBox, opening of the drop-down list with the Down arrow key through
 * an attached bool property. A change of the property adds or removes a PreviewKeyDown handler,
 * and that handler opens a closed list on Down and marks the key as handled.
 */
using System.Windows;
using System.Windows.Controls;

namespace SetUp.ViewModel
{
    public static class ComboBoxExtendedBehavior
    {
        public static readonly DependencyProperty ComboBoxExpandProperty =
            DependencyProperty.RegisterAttached("ComboBoxExpand", typeof(bool), typeof(ComboBoxExtendedBehavior),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ComboBoxExpandPropertyChange)));
        public static void SetComboBoxExpand(DependencyObject dp, bool value)
	{
            dp.SetValue(ComboBoxExpandProperty, value);
	}

        public static bool GetComboBoxExpand(DependencyObject dp)
	{
            return (bool)dp.GetValue(ComboBoxExpandProperty);
}
        private static void ComboBoxExpandPropertyChange(DependencyObject dp, DependencyPropertyChangedEventArgs e)
    {
        ComboBox c = dp as ComboBox;
        if (c != null)
	{
            // Unsubscribe only when the old value was true, so a change from true to false undoes
            // the earlier subscription; WPF calls this callback only on real value changes, so
            // setting true again does not add the handler a second time.
            if (e.OldValue != null && (bool)e.OldValue)
            {
                // Remove the keydown listner
                c.PreviewKeyDown -= OnKeyDownTriggered;
            }
            if (e.NewValue != null && (bool)e.NewValue)
            {
                // Add the keydown listner
                c.PreviewKeyDown += OnKeyDownTriggered;
            }
	}
	}
        private static void OnKeyDownTriggered(object sender, System.Windows.Input.KeyEventArgs e)
    {
        ComboBox c = sender as ComboBox;
        if(c != null && !c.IsDropDownOpen && e.Key == System.Windows.Input.Key.Down)
	{
            c.IsDropDownOpen = true;
            // A handled preview event keeps the key from reaching the ComboBox's normal KeyDown
            // handling, so this press only opens the list.
            e.Handled = true;
	}
	}
}
}

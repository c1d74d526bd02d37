/*
 * Shows a FrameworkElement as a watermark over a TextBox or ComboBox while the control is empty,
 * driven by an attached Watermark property. Setting the property hooks the control's load, focus
 * and content-change events to UpdateWaterMark. That method asks ShouldShowWatermark, then either
 * adds a WatermarkAdorner to the control's adorner layer or removes all WatermarkAdorners from it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SetUp.ViewModel
{
    public static class WatermarkService
    {
        public static readonly DependencyProperty WatermarkProperty =
            BuildWatermarkProperty();

        public static FrameworkElement GetWatermark(DependencyObject d)
        {
            return (FrameworkElement)d.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject d, FrameworkElement value)
        {
            d.SetValue(WatermarkProperty, value);
        }

        private static DependencyProperty BuildWatermarkProperty()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnWatermarkChanged));
            return DependencyProperty.RegisterAttached("Watermark", typeof(FrameworkElement), typeof(WatermarkService), metadata);
        }

        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws InvalidCastException if the property is set on an element that is
            // not a Control.
            Control c = (Control)d;
            c.Loaded += UpdateWaterMark;
            c.GotFocus += UpdateWaterMark;
            c.LostFocus += UpdateWaterMark;

            if (d is ComboBox)
            {
                // Combo box can change without getting or losing focus so need to watch for this as well
                (c as ComboBox).SelectionChanged += UpdateWaterMark;
            }
            else if (d is TextBox)
            {
                // Need to respond when the text is deleted without the box getting or losing focus
                (c as TextBox).TextChanged += UpdateWaterMark;
            }
        }

        /// <summary>
        /// Every hooked event ends here and re-evaluates from scratch, so the outcome depends only
        /// on the control's current selection, focus and text, not on which event fired.
        /// </summary>
        private static void UpdateWaterMark(object sender, RoutedEventArgs e)
        {
            Control control = (Control)sender;

            if (ShouldShowWatermark(control))
            {
                ShowWatermark(control);
            }
            else
            {
                RemoveWatermark(control);
            }
        }

        private static void RemoveWatermark(UIElement control)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            // layer could be null if control is no longer in the visual tree
            if (layer != null)
            {
                Adorner[] adorners = layer.GetAdorners(control);
                if (adorners == null)
                {
                    return;
                }

                foreach (Adorner adorner in adorners)
                {
                    // Only watermark adorners are taken off; any other adorners on the same
                    // control stay.
                    if (adorner is WatermarkAdorner)
                    {
                        adorner.Visibility = Visibility.Hidden;
                        layer.Remove(adorner);
                    }
                }
            }
        }

        private static void ShowWatermark(Control control)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            // layer could be null if control is no longer in the visual tree
            if (layer != null)
            {
                layer.Add(new WatermarkAdorner(control, GetWatermark(control)));
            }
        }

        /// <summary>
        /// A ComboBox needs the watermark while nothing is selected (SelectedIndex -1). A TextBox
        /// needs it only when it is unfocused and its text is empty. Any other control gets false,
        /// so its watermark is removed.
        /// </summary>
        private static bool ShouldShowWatermark(Control c)
        {
            if(c is ComboBox)
			{
                return (c as ComboBox).SelectedIndex < 0;
            }
			else if(c is System.Windows.Controls.Primitives.TextBoxBase)
			{
                // For example, an unfocused TextBox that holds a single space shows no watermark,
                // because only string.Empty counts as empty.
                return !c.IsFocused && (c as TextBox).Text == string.Empty;
            }

            return false;
        }
    }
}

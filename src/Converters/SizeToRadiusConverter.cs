/*
 * Derives a corner radius from an element's width. For a TextBlock it also sets the padding by
 * width tier, as a side effect of conversion.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace SetUp.Converters
{
    public class SizeToRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double bWidth = 250;

            if (value is TextBlock)
            {
                var mTextBlock = value as TextBlock;
                // An unset (NaN) width counts as 250, which is the widest tier and gives padding
                // 13.
                bWidth = !double.IsNaN(mTextBlock.Width) ? mTextBlock.Width : 250;

                // set padding
                if (bWidth <= 150)
                {
                    mTextBlock.Padding = new Thickness(10);
                }
                else if (bWidth <= 200)
                {
                    mTextBlock.Padding = new Thickness(12);
                }
                else
                {
                    mTextBlock.Padding = new Thickness(13);
                }
            }
            else
            {
                // Any value that is not a TextBlock is read as a FrameworkElement and only its
                // width is used, with no padding change.
                FrameworkElement mBorder = value as FrameworkElement;
                bWidth = !double.IsNaN(mBorder.Width) ? mBorder.Width : 250;
            }

            // The radius is the width over 7.5, so 150 gives 20 and 250 gives about 33.3.
            return (bWidth / 7.5);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

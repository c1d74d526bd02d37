/*
 * Maps a feature name to one of three column widths. It measures the text as a 10-point TextBlock
 * and sorts the measured width into a bucket. ConvertBack is not supported.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SetUp.Converters
{
    public class ContentToWidthConverter : IValueConverter
    {
        /// <summary>
        /// Convert feature name to width
        /// </summary>
        /// <param name="value">the default value for the feature name</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double desiredWidth = 0;
            TextBlock newTextBlock = new TextBlock();
            
            try
            {
                // Font family must remain as the default font family of UI
                newTextBlock.FontFamily = new FontFamily("Tahoma");
                newTextBlock.FontSize = 10;
                newTextBlock.Text = value as string;
                // Measuring against infinite space gives the text's natural single-line width,
                // with no layout constraint applied.
                newTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                desiredWidth = newTextBlock.DesiredSize.Width;
            }
            finally
            {
                newTextBlock = null;
            }

            double result;
            // A null or non-string value leaves the text empty, measures 0 and falls back to the
            // widest bucket.
            if (desiredWidth == 0)
            {
                return 250.0;
            }
            else
            {
                // Under 400 units gives 150, under 1200 gives 200, and anything wider gives 250;
                // for example, a 500-unit name gives a ratio of 2.5 and so 200.
                result = (desiredWidth / 200);
                if (result < 2)
                    return 150.0;

                if (result < 6)
                    return 200.0;

                return 250.0;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Computes the height left for the feature list by subtracting fixed header, footer and margin
 * heights from the dashboard's main grid height. It returns a fixed 240 when there is no dashboard
 * or no features.
 */
using System;
using System.Windows;
using System.Windows.Data;
using SetUp.Windows;

namespace SetUp.Converters
{
    public class FeatureItemsHeightConverter : IMultiValueConverter
    {
        private const int HeaderHeight = 113;
        private const int FooterHeight = 105;
        private const int ExtraMarginsHeight = 22;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dashboard = values[0] as SubscriptionFeaturesSetup;

            if (dashboard == null || dashboard.ViewModel.TotalFeatures == 0)
            {
                return 240;
            }

            // The grid height is truncated to int first, so 700.6 becomes 700, and 700 minus the
            // 240 in constants gives 460.
            return System.Convert.ToDouble((int)dashboard.MainGrid.Height - HeaderHeight - FooterHeight - ExtraMarginsHeight);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

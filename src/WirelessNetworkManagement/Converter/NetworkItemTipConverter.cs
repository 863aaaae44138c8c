/*
 * Multi-binding converter that formats the bound values with the converter parameter as the format
 * string, and gives an empty string if formatting throws; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace Brilerel.WirelessNetworkManagement.Converter
{
    public class NetworkItemTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return string.Format(parameter.ToString(), values);
            }
            catch (Exception)
            {
                return String.Empty;
            }
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

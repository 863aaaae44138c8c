/*
 * Converts a multi-binding's values into a Visibility. The result is Visible only when every value
 * is a bool true, and Collapsed otherwise. Any non-null converter parameter, whatever its value,
 * swaps the two results. An empty array counts as success, so it gives Visible.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Brilerel.Infrastructure;
using Atheros.Toolkit.Diagnostics;

namespace Brilerel.WirelessNetworkManagement.Converter
{
    public class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(Object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Boolean isSuccessful = true;
     
            foreach (Object value in values)
            {
                try
                {
                    // The first false stops the loop, because no later value can change the
                    // result.
                    if ((bool)value == false)
                    {
                        isSuccessful = false;
                        break;
                    }
                }
                catch
                {
                    // A null or non-bool value makes the cast throw and counts as false. There is
                    // no break here, so the loop goes on, but nothing later can set the flag back
                    // to true.
                    isSuccessful = false;
                }
            }

            if (parameter == null)
            {
                return isSuccessful ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return isSuccessful ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, 
                                    Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

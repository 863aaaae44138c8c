/*
 * Converts a multi-binding's values into a Visibility that is Visible when at least one value is a
 * bool true, and Collapsed otherwise. Any non-null parameter inverts this. Empty input gives
 * Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Brilerel.Infrastructure;
using Atheros.Toolkit.Diagnostics;

namespace Brilerel.WirelessNetworkManagement.Converter
{
    public class MultiBooleanToVisibilityConverterOnlyOne : IMultiValueConverter
    {
        public object Convert(Object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Boolean isSuccessful = false;
     
            
            foreach (Object value in values)
            {
                
                try
                {
                    // The first true wins and stops the loop.
                    if ((bool)value == true)
                    {
                        isSuccessful = true;
                        break;
                    }                    
                }
                catch
                {
                    // Reaching this point means no true has been seen yet, so the flag is already
                    // false. A null or non-bool value therefore just gets skipped, and the loop
                    // continues looking for a true.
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

/*
 * One-way WPF converter that shows a certificate's subject as the value of its first
 * comma-separated component. For example, "CN=Test CA, O=Org" becomes "Test CA", and a value that
 * is not a certificate gives null.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Converter
{
    public class IssuedDisplayValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            X509Certificate2 cert = value as X509Certificate2;
            if (cert == null)
            {
                return null;
            }
            string subject = cert.Subject;
            if (subject == null)
            {
                return null;
            }
            StringBuilder result = new StringBuilder();
            try
            {

                string[] temp = subject.Split(',');
                // Only the text after the first '=' and before any second '=' is kept.
                string[] cn = temp[0].Split('=');
                if (cn.Length >= 2)
                {
                    result.Append(cn[1]);
                    result.Append(",");
                }
                // Removes the comma appended above. When nothing was appended, the length is 0,
                // Remove throws, and the catch leaves an empty string.
                result.Remove(result.Length - 1, 1);
            }
            catch (Exception ex)
            {
                Logging.Info(ex.Message);
            }
            return result.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

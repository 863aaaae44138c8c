/*
 * One-way WPF converter that turns a list of hotspot support entries into tooltip text. Each entry
 * gets one line with its realm name, a space and a localized EAP method label. A null, empty or
 * differently typed value yields a localized no-credential message instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using System.Collections.ObjectModel;
using Atheros.Toolkit;
using Brilerel.WirelessNetworkManagement.Models;
namespace Brilerel.WirelessNetworkManagement.Converter
{
    class SupporCredentialToStringConvert:IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<HotSpot20NetworkSupportInfo> supportInfoList =value as ObservableCollection<HotSpot20NetworkSupportInfo>;
            if (supportInfoList == null || supportInfoList.Count == 0)
            {
                return ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWNetworkNoSupportCredentialListTip");
            }
            // The labels are looked up once here rather than once per entry.
            string eapInvalid= ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWNetworkListTipEAPInvalid");
            string eapTls = ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWNetworkListTipEAPTLS");
            string eapTtls = ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWNetworkListTipEAPTTLS");
            string eapSim = ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWNetworkListTipEAPSIM");
            StringBuilder sb = new StringBuilder();
            foreach (HotSpot20NetworkSupportInfo info in supportInfoList)
            {
                sb.Append(info.RealmName);
                sb.Append(" ");
                switch (info.CredentialEapMethod)
                {
                    case CREapMethod.EAP_Invalid:
                        sb.Append(eapInvalid);
                        break;
                    case CREapMethod.EAPTLS:
                        sb.Append(eapTls);
                        break;
                    case CREapMethod.EAPTTLS:
                        sb.Append(eapTtls);
                        break;
                    case CREapMethod.EAPSIM:
                        sb.Append(eapSim);
                        break;
                    // A value outside the four named methods appends no label, leaving only the
                    // realm name and a trailing space.
                    default:
                        break;
                }
                sb.Append(Environment.NewLine);
            }

            // Cuts the final newline. The list is non-empty here, so at least one newline was
            // appended; for example, two entries give realm one with its label, a newline, then
            // realm two with its label and nothing after.
            return sb.ToString().Substring(0, sb.Length - Environment.NewLine.Length);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only display is supported; converting back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}

/*
 * Holds the hotspot auto-connect switch, stored as a registry value under the current user, plus
 * an in-memory flag, starting true, for whether that switch may be changed. Both properties notify
 * only on an actual change, and IsHotSpotAutoConnect writes to the registry before it notifies.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    using System;
    using Atheros.Toolkit;
    using Brilerel.SocektServer.Services;
    public class HotSpotData : ObservableObject
    {
        const string regKeyPath = "HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel";
        const string regKeyValue = "IsHotSpotAutoConnect";
        bool _isHotSpotAutoConnect;
        bool _isHotSpotAutoConnectEnabled=true;

        /// <summary>
        /// Reads the stored value. A missing value leaves false, while an unreadable or unparsable
        /// one falls back to true; the finally block then writes the result back, so the value
        /// exists afterwards in every case.
        /// </summary>
        public HotSpotData()
        {
      try
      {
        object value = RegGetSetHelper.GetValue(regKeyPath, regKeyValue, true);
        if (value != null)
        {
          Brilerel.Infrastructure.Logging.Info("HotSpotData().GetValue!=null");
          // bool.Parse accepts only "True" or "False" text, ignoring case and surrounding spaces;
          // anything else throws into the catch below.
          _isHotSpotAutoConnect = bool.Parse(value.ToString());
        }
      }
      catch (Exception ex)
      {
        Brilerel.Infrastructure.Logging.Info("HotSpotData()" + ex.Message);
        _isHotSpotAutoConnect = true;
      }
      finally
      {
        Brilerel.Infrastructure.Logging.Info("HotSpotData().SetValue=" + _isHotSpotAutoConnect.ToString());
        RegGetSetHelper.SetValue(regKeyPath, regKeyValue, _isHotSpotAutoConnect);
      }
        }
        public bool IsHotSpotAutoConnect
        {
            get
            {
               return _isHotSpotAutoConnect;
            }
            set
            {
                if (_isHotSpotAutoConnect != value)
                {
                    _isHotSpotAutoConnect = value;
                    RegGetSetHelper.SetValue(regKeyPath, regKeyValue, _isHotSpotAutoConnect);
                    RaisePropertyChanged("IsHotSpotAutoConnect");
                }
            }
        }
        public bool IsHotSpotAutoConnectEnabled
        {
            get
            {
                return _isHotSpotAutoConnectEnabled;
            }
            set
            {
                if (_isHotSpotAutoConnectEnabled != value)
                {
                    _isHotSpotAutoConnectEnabled = value;
                    RaisePropertyChanged("IsHotSpotAutoConnectEnabled");
                }
            }
        }
    }
}

/*
 * A bindable model of a Hotspot 2.0 network and the realms it supports. IsAutoConnect, IsConnected
 * and IsInternetAccess raise PropertyChanged only when the value actually changes; the other
 * properties are plain and notify nothing. CombineSupportRealmList derives SupportRealmListCombine
 * from SupportRealmList, one entry per realm name, and has to be called again whenever
 * SupportRealmList changes.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using Atheros.Toolkit;
    using Atheros.Toolkit.Resources;
    using Brilerel.WirelessNetworkManagement;

    #endregion Using Directives

    public class HotSpot20Network : ObservableObject
    {
      #region Fields

    bool _isAutoConnect = false;
    bool _isConnected = false;
    InternetAccessType _isInternetAccess = InternetAccessType.Unspecified;

      #endregion Fields

      #region Constructors

      public HotSpot20Network()
      {
      }

    /// <summary>
    /// SupportRealmList is copied by reference, so the copy and the source share one collection.
    /// SupportRealmListCombine is not copied and stays null until CombineSupportRealmList runs on
    /// the copy.
    /// </summary>
    public HotSpot20Network(HotSpot20Network clone)
    {
      NetWorkName = clone.NetWorkName;
      NetworkType = clone.NetworkType;
      IsAutoConnect = clone.IsAutoConnect;
      IsConnected = clone.IsConnected;
      IsInternetAccess = clone.IsInternetAccess;
      RealmFetched = clone.RealmFetched;
      SupportRealmList = clone.SupportRealmList;
    }

      #endregion Constructors

      #region Properties

    public string NetWorkName { get; set; }

    public HotSpot20NetworkType NetworkType { get; set; }

    public bool IsAutoConnect 
    { 
      get
      {
        return _isAutoConnect;
      }
      set
      {
        if (_isAutoConnect != value)
        {
          _isAutoConnect = value;
          RaisePropertyChanged("IsAutoConnect");
        }
      }
    }

    public bool IsConnected 
    {
      get
      {
        return _isConnected;
      }
      set
      {
        if (_isConnected != value)
        {
          _isConnected = value;
          RaisePropertyChanged("IsConnected");
        }
      }
    }

    public InternetAccessType IsInternetAccess 
    { 
      get
      {
        return _isInternetAccess;
      }
      set
      {
        if (_isInternetAccess != value)
        {
          _isInternetAccess = value;
          RaisePropertyChanged("IsInternetAccess");
        }
      }
    } 

    public bool RealmFetched { get; set; }

    public ObservableCollection<HotSpot20NetworkSupportInfo> SupportRealmList { get; set; }
    public ObservableCollection<HotSpot20NetworkSupportInfoCombine> SupportRealmListCombine { get; set; }
    #endregion Properties

    /// <summary>
    /// Always replaces SupportRealmListCombine with a new collection, left empty when the source is
    /// null or empty, and the property raises no change notification. Realm names are matched
    /// ignoring case: ("a.com", TTLS), ("A.COM", TLS) and ("b.com", TLS) give two entries, "a.com"
    /// with TTLS and HasTwoEapMethods set, and "b.com" with TLS.
    /// </summary>
    public void CombineSupportRealmList()
    {
      SupportRealmListCombine = new ObservableCollection<HotSpot20NetworkSupportInfoCombine>();
      if (SupportRealmList == null ||
        SupportRealmList.Count == 0)
      {
        return;
      }

      HotSpot20NetworkSupportInfoCombine tmp;
      foreach (HotSpot20NetworkSupportInfo supportInfo in SupportRealmList)
      {
        tmp = CheckExist(SupportRealmListCombine, supportInfo.RealmName);
        if (tmp != null)
        {
          // A repeated realm keeps the first entry's name and EAP method; only this flag records
          // that another method was seen.
          tmp.HasTwoEapMethods = true;
        }
        else
        {
          tmp = new HotSpot20NetworkSupportInfoCombine();
          tmp.RealmName = supportInfo.RealmName;
          tmp.CredentialEapMethod = supportInfo.CredentialEapMethod;
          SupportRealmListCombine.Add(tmp);
        }
      }
    }

    /// <summary>
    /// Runs a linear search and returns the first entry whose realm name matches ignoring case, or
    /// null.
    /// </summary>
    private HotSpot20NetworkSupportInfoCombine CheckExist(ObservableCollection<HotSpot20NetworkSupportInfoCombine> list, string realmName)
    {
      foreach (HotSpot20NetworkSupportInfoCombine tmp in list)
      {
        if (tmp.RealmName.Equals(realmName,StringComparison.OrdinalIgnoreCase))
        {
          return tmp;
        }
      }
      return null;
    }
    }

    public class HotSpot20NetworkSupportInfo
    {
      #region Constructors

      public HotSpot20NetworkSupportInfo()
      {
      }

      #endregion Constructors

      #region Properties

    public string RealmName { get; set; }

    public CREapMethod CredentialEapMethod { get; set; }

      #endregion Properties
    }
}

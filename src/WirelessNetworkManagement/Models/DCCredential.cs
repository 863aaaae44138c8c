namespace Brilerel.WirelessNetworkManagement.Models
{
  using Atheros.Toolkit;
  using System;
  using Atheros.DCWlan;
    /// <summary>
    /// Credential data bound to views; only IsPreferred raises change notice.
    /// </summary>
    public class DCCredential : ObservableObject
    {
      #region Fields

    /// <summary>
    /// Static, so changing it sets the default access type for every DCCredential created
    /// afterwards.
    /// </summary>
    public static CredentialAccessType StoredAccessType = CredentialAccessType.CredAccessType_PerUser;
    CredentialAccessType _accessType = StoredAccessType;
    bool _isPreferred = false;


      #endregion Fields

      #region Constructors

      public DCCredential()
      {

      }

      /// <summary>
      /// Copies field by field, so a new property must be added here too; the strings are shared by
      /// reference.
      /// </summary>
      public DCCredential(DCCredential clone)
      {
          Id = clone.Id;
	      Type = clone.Type;
	      AccessType = clone.AccessType;
	      CredentialEapMethod = clone.CredentialEapMethod;
	      Priority = clone.Priority;
	      IsPreferred = clone.IsPreferred;
	      Creator = clone.Creator;
	      CredentialName = clone.CredentialName;
	      RealName = clone.RealName;
	      Username = clone.Username;
	      Password = clone.Password;
	      Domain = clone.Domain;
	      Identity = clone.Identity;
	      CaCert = clone.CaCert;
	      ClientCert = clone.ClientCert;
	      PrivateKey = clone.PrivateKey;
	      Imsi = clone.Imsi;
	      Milenage = clone.Milenage;
	      AutoConnect = clone.AutoConnect;
      }

      #endregion Constructors

      #region Properties

    /// <summary>
    /// Credential ID
    /// </summary>
    public  int Id { get; set; }

    public CredentialType Type { get; set; }

    public CredentialAccessType AccessType 
      { 
        get
        {
          return _accessType;
        }
        set
        {
          _accessType = value;
        }
      }

    public CREapMethod CredentialEapMethod { get; set; }

    public uint Priority { get; set; }

    public bool IsPreferred 
    {
      get
      {
        return _isPreferred;
      }
      set
      {
        if (_isPreferred != value)
        {
          _isPreferred = value;
          RaisePropertyChanged("IsPreferred");
        }
      }
    }

    public string Creator { get; set; }
    
    public string CredentialName { get; set; }
    
    public string RealName { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    /// <summary>
    /// username domain
    /// </summary>
    public string Domain { get; set; }

    /// <summary>
    /// client identify
    /// </summary>
    public string Identity { get; set; }

    /// <summary>
    /// CA Certificate Path
    /// </summary>
    public string CaCert { get; set; }

    /// <summary>
    /// client Certificate path (used when EAPType = SIM, EAP-TLS). 
    /// </summary>
    public string ClientCert { get; set; }
    
    /// <summary>
    /// Private key path (used when EAPType = SIM, EAP-TLS).
    /// </summary>
    public string PrivateKey { get; set; }

    /// <summary>
    /// IMSI (used when EAPType = SIM).
    /// </summary>
    public string Imsi { get; set; }
    
    /// <summary>
    /// Milenage (used when EAPType = SIM).
    /// </summary>
    public string Milenage { get; set; }
    
    /// <summary>
    /// Auto connect to hotspot2.0 network with this credential
    /// </summary>
    public bool AutoConnect { get; set; }

      #endregion Properties
    }
}

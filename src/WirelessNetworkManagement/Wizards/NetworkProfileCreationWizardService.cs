/*
 * Builds three wizard services on first request and caches each in a private static property, so
 * later calls return the same instance and pages are registered only once. Each service has its
 * own window factory and page set: profile and credential creation, auto-connect credential, and
 * connect hotspot. The first window is centred on an owner, while the other two are sized first
 * and then placed at the bottom-right of the work area, since that placement reads Width and
 * Height. Only the auto-connect window looks for the tray window as its owner.
 */
namespace Brilerel.WirelessNetworkManagement.Wizards
{
  using System;
  using System.Windows;
  using Atheros.Toolkit;
  using Atheros.Toolkit.Wizards;

  public static class NetworkProfileCreationWizardService
  {
    /// <summary>
    /// The full type name of the tray window, which SetWindowOwner matches ignoring case.
    /// </summary>
    public const string TRAY_WINDOW = "Brilerel.Tray.TrayView";
    #region Properties

    private static IWizardService CreateAddCredentialWindowWizardService { get; set; }

    #endregion Properties

    #region Methods

    public static IWizardService Create()
    {
      // Returns the cached service. The window factory is only handed to WizardService.Create, not
      // called here.
      if (CreateAddCredentialWindowWizardService != null)
        return CreateAddCredentialWindowWizardService;

      var service = WizardService.Create(CreateAddCredentialWindow);
      service.RegisterPage<CreateNetworkProfileView>();
      service.RegisterPage<CreateNetworkProfileResultView>();
      service.RegisterPage<CreateNetworkCredentialView>();
      service.RegisterPage<CreateNetworkCredentialResultView>();
      service.RegisterPage<EditNetworkCredentialView>();

      CreateAddCredentialWindowWizardService = service;
      return service;
    }

    /// <summary>
    /// Creates a 645 by 452 window, centred on the window returned by GetActiveWindow, which
    /// becomes its owner.
    /// </summary>
    private static WizardWindow CreateAddCredentialWindow()
    {
      return new WizardWindow
      {
        Width = 645,
        Height = 452,
        Owner = Application.Current.GetActiveWindow(),
        WindowStartupLocation = WindowStartupLocation.CenterOwner
      };
    }
    #endregion Methods

    #region Properties

    private static IWizardService AutoConnectCredentialWizardService { get; set; }

    #endregion Properties

    #region Methods

    public static IWizardService CreateAutoConnectCredentialWizardService()
    {
      if (AutoConnectCredentialWizardService != null)
        return AutoConnectCredentialWizardService;

      var service = WizardService.Create(CreateAutoConnectCredentialWindow);
      service.RegisterPage<CreateNetworkCredentialView>();
      service.RegisterPage<AutoCreateNetworkCredentialView>();

      AutoConnectCredentialWizardService = service;
      return service;
    }

    private static WizardWindowConnectFrame CreateAutoConnectCredentialWindow()
    {
      WizardWindowConnectFrame window = new WizardWindowConnectFrame();
      window.Width = 645;
      window.Height = 452;
      // The owner is set before placement; if no tray window is open, the owner is left unset.
      SetWindowOwner(window);
      SetWindowBottom(window);
      return window;
    }

    #endregion Methods

    #region Properties

    private static IWizardService ConnectHotSpotWizardService { get; set; }

    #endregion Properties

    #region Methods

    public static IWizardService CreateConnectHotSpotWizardService()
    {
      if (ConnectHotSpotWizardService != null)
        return ConnectHotSpotWizardService;

      var service = WizardService.Create(CreateConnectWindow);
      service.RegisterPage<ConnectNetworkCredentialView>();
      service.RegisterPage<ConnectFailNetworkCredentialView>();

      ConnectHotSpotWizardService = service;
      return service;
    }

    /// <summary>
    /// Creates a 420 by 200 topmost window with no owner, placed by SetWindowBottom; with a
    /// work-area bottom of 1040, Top becomes 834.
    /// </summary>
    private static WizardWindowConnectFrame CreateConnectWindow()
    {
      WizardWindowConnectFrame window = new WizardWindowConnectFrame();
      window.Width = 420;
      window.Height = 200;
      SetWindowBottom(window);
      window.Topmost = true;
      return window;
    }

    private static void window_Deactivated(object sender, EventArgs e)
    {
      Brilerel.Infrastructure.Logging.Info("window_Deactivated");
      var window = sender as Window;
      if (window != null)
      {
        window.Show();
        window.Activate();
        window.Topmost = true;
        Brilerel.Infrastructure.Logging.Info("window_Deactivated and Activate");
      }
    }

    #endregion Methods
    /// <summary>
    /// Takes the first open window whose type name equals TRAY_WINDOW, ignoring case, and stops
    /// there. If none matches, the owner stays as it was.
    /// </summary>
    private static void SetWindowOwner(System.Windows.Window window)
    {
      WindowCollection windows = Application.Current.Windows;

      for (int i = 0; i < windows.Count; i++)
      {
        if (string.Compare(windows[i].GetType().ToString(), TRAY_WINDOW, true) == 0)
        {
          window.Owner = windows[i];
          return;
        }
      }
    }
    /// <summary>
    /// Keeps a 6-pixel gap from the right and bottom edges of the work area, e.g. a right edge at
    /// 1920 and a window of 420 gives Left = 1494. Manual startup is needed, or WPF would ignore
    /// Left and Top.
    /// </summary>
    private static void SetWindowBottom(System.Windows.Window window)
    {
      window.Left = SystemParameters.WorkArea.Right - window.Width - 6;
      window.Top = SystemParameters.WorkArea.Bottom - window.Height - 6;
      window.WindowStartupLocation = WindowStartupLocation.Manual;
    }
  }
}

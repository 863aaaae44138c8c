using System.Collections.Generic;
using Atheros.Toolkit.Wizards;

/// <summary>
/// A wizard service that records where the page under test sends the user.
/// </summary>
public class RecordingWizardService : IWizardService
{
    public readonly List<KeyValuePair<string, object>> Visits = new List<KeyValuePair<string, object>>();

    public void GoTo(string name, object state = null)
    {
        Visits.Add(new KeyValuePair<string, object>(name, state));
    }

    public void WizardTo(string name, object state)
    {
        GoTo(name, state);
    }

    public void RegisterPage<TPage>()
    {
    }
}

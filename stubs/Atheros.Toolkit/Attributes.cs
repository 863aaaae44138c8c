// Stand-in for the maker's toolkit: the types the host reads to load the module and show its
// views, and the tray service the host hands in.
using System;
using System.Windows.Forms;

namespace Atheros.Toolkit.Modularity
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleRegistrationAttribute : Attribute
    {
        public ModuleRegistrationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public interface IModuleProperties
    {
    }

    public interface IModuleAware
    {
        void Initialize(IModuleProperties properties);
    }
}

namespace Atheros.Toolkit.Navigability
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewRegistrationAttribute : Attribute
    {
        public ViewRegistrationAttribute(string name, Type viewModelType = null)
        {
            Name = name;
            ViewModelType = viewModelType;
        }

        public string Name { get; private set; }

        public Type ViewModelType { get; private set; }

        public string CacheMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ViewTagsAttribute : Attribute
    {
        public ViewTagsAttribute(params string[] tags)
        {
            Tags = tags;
        }

        public string[] Tags { get; private set; }
    }

    public class NavigationContext
    {
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}

namespace Atheros.Toolkit.Resources
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}

namespace Atheros.Toolkit.Diagnostics
{
    /// <summary>
    /// The host's tray; the host implements it and registers it with ServiceKit.
    /// </summary>
    public interface ITrayDataService
    {
        void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon);
    }
}

// Stand-in for the maker's wizard framework (Atheros.Toolkit.Wizards): pages registered by name,
// each with its view model, shown one at a time in a window that a factory makes.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Atheros.Toolkit.Wizards
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WizardPageDefinitionAttribute : Attribute
    {
        public WizardPageDefinitionAttribute(string name, Type viewModelType)
        {
            Name = name;
            ViewModelType = viewModelType;
        }

        public string Name { get; private set; }

        public Type ViewModelType { get; private set; }
    }

    public class WizardContext
    {
        public WizardContext(object state)
        {
            State = state;
        }

        public object State { get; set; }
    }

    public interface IWizardAware
    {
        void OnWizardTo(WizardContext wizardContext);

        /// <summary>
        /// False keeps the page.
        /// </summary>
        bool OnWizardFrom(WizardContext wizardContext);
    }

    public interface IWizardService
    {
        /// <summary>
        /// Shows the named page with the state; a null name leaves the page and closes the window.
        /// </summary>
        void GoTo(string name, object state = null);

        void WizardTo(string name, object state);

        void RegisterPage<TPage>();
    }

    public class WizardWindow : Window
    {
    }

    public class WizardService : IWizardService
    {
        readonly Func<WizardWindow> _windowFactory;
        readonly Dictionary<string, KeyValuePair<Type, Type>> _pages = new Dictionary<string, KeyValuePair<Type, Type>>();
        WizardWindow _window;
        FrameworkElement _page;

        WizardService(Func<WizardWindow> windowFactory)
        {
            _windowFactory = windowFactory;
        }

        public static IWizardService Create(Func<WizardWindow> windowFactory)
        {
            return new WizardService(windowFactory);
        }

        public void RegisterPage<TPage>()
        {
            var definition = (WizardPageDefinitionAttribute)Attribute.GetCustomAttribute(typeof(TPage), typeof(WizardPageDefinitionAttribute));
            _pages[definition.Name] = new KeyValuePair<Type, Type>(typeof(TPage), definition.ViewModelType);
        }

        public void WizardTo(string name, object state)
        {
            GoTo(name, state);
        }

        public void GoTo(string name, object state = null)
        {
            if (!LeavePage(state))
            {
                return;
            }
            if (name == null)
            {
                WizardWindow window = _window;
                _window = null;
                if (window != null)
                {
                    window.Close();
                }
                return;
            }
            KeyValuePair<Type, Type> page = _pages[name];
            var view = (FrameworkElement)Activator.CreateInstance(page.Key);
            object viewModel = page.Value.GetConstructor(new[] { typeof(IWizardService) }) != null
                ? Activator.CreateInstance(page.Value, this)
                : Activator.CreateInstance(page.Value);
            var aware = viewModel as IWizardAware;
            if (aware != null)
            {
                aware.OnWizardTo(new WizardContext(state));
            }
            view.DataContext = viewModel;
            _page = view;
            if (_window == null)
            {
                _window = _windowFactory();
                _window.Closed += Window_Closed;
                _window.Content = view;
                _window.Show();
            }
            else
            {
                _window.Content = view;
            }
        }

        /// <summary>
        /// Closing the window by hand leaves its page as GoTo(null) would.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            if (sender == _window)
            {
                _window = null;
                LeavePage(null);
                _page = null;
            }
        }

        bool LeavePage(object state)
        {
            if (_page == null)
            {
                return true;
            }
            object viewModel = _page.DataContext;
            var aware = viewModel as IWizardAware;
            if (aware != null && !aware.OnWizardFrom(new WizardContext(state)))
            {
                return false;
            }
            var disposable = viewModel as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            _page = null;
            return true;
        }
    }
}

// Stand-in for the maker's MVVM toolkit (Atheros.Toolkit): change notice, commands, the service
// registry, localized strings, the port check and the helpers the module calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Atheros.Toolkit.Modularity;

namespace Atheros.Toolkit
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        EventHandler _canExecuteChanged;

        /// <summary>
        /// Also raised when WPF asks commands to check again (after input or a change of focus),
        /// so bound controls follow what the can-execute method reads.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                Requery(value, true);
            }
            remove
            {
                _canExecuteChanged -= value;
                Requery(value, false);
            }
        }

        static void Requery(EventHandler handler, bool add)
        {
            try
            {
                RequeryOnScreen(handler, add);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException)
            {
                // No WPF where the module runs without a screen: RaiseCanExecuteChanged alone raises it.
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RequeryOnScreen(EventHandler handler, bool add)
        {
            if (add)
            {
                CommandManager.RequerySuggested += handler;
            }
            else
            {
                CommandManager.RequerySuggested -= handler;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = _canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// One registry of services for ServiceKit (which fills it) and ServiceLocator (which reads it).
    /// </summary>
    public static class ServiceKit
    {
        internal static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (Services)
            {
                Services[typeof(T)] = service;
            }
        }
    }

    public static class ServiceLocator
    {
        public static T GetInstance<T>()
        {
            lock (ServiceKit.Services)
            {
                return (T)ServiceKit.Services[typeof(T)];
            }
        }
    }

    /// <summary>
    /// Looks up "Module/Key" (a leading '/' allowed) in Properties/Resources of the assembly whose
    /// module carries [ModuleRegistration("Module")].
    /// </summary>
    public static class ResourceManager
    {
        public static T GetLocalization<T>(string key)
        {
            string[] parts = key.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                if (types.Any(t => t.GetCustomAttributes(typeof(ModuleRegistrationAttribute), false)
                    .Cast<ModuleRegistrationAttribute>().Any(a => a.Name == parts[0])))
                {
                    string name = assembly.GetManifestResourceNames().First(n => n.EndsWith(".Properties.Resources.resources"));
                    using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
                    {
                        foreach (DictionaryEntry entry in reader)
                        {
                            if ((string)entry.Key == parts[1])
                            {
                                return (T)entry.Value;
                            }
                        }
                    }
                }
            }
            return default(T);
        }

        public static string GetLocalizationString(string key)
        {
            return GetLocalization<string>(key);
        }
    }

    public static class NetHelper
    {
        /// <summary>
        /// True when the port can be bound on loopback now.
        /// </summary>
        public static bool GetIsTcpPortAvailable(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }
    }

    public static class ObjectExtensions
    {
        /// <summary>
        /// A boolean gives its value; any other object gives whether it is there.
        /// </summary>
        public static bool ToBoolean(this object value)
        {
            return value is bool ? (bool)value : value != null;
        }
    }

    public static class ApplicationExtensions
    {
        public static Window GetActiveWindow(this Application application)
        {
            return application.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive);
        }

        public static IntPtr GetActiveWindowHandle(this Application application)
        {
            Window window = application.GetActiveWindow();
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }

    public class ReplaceableSpecializedObservableCollection<T> : ObservableCollection<T>
    {
    }
}

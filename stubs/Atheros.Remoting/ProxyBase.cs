// Stand-in for the maker's IPC library (Atheros.Remoting): a proxy linked to a service on a
// loopback port, sending commands and handing on the events that come back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Atheros.Remoting
{
    public enum IpcState
    {
        Disconnected,
        Connected
    }

    public interface IIpc
    {
        IpcState State { get; }
    }

    public class CommandTransmitter<TContext>
    {
        readonly List<Func<IMarkupCommand, TContext, bool>> _filters = new List<Func<IMarkupCommand, TContext, bool>>();
        readonly Action<string> _send;

        internal CommandTransmitter(Action<string> send)
        {
            _send = send;
        }

        public void AddDataFilter(Func<IMarkupCommand, TContext, bool> filter)
        {
            _filters.Add(filter);
        }

        /// <summary>
        /// A filter that answers false drops the command.
        /// </summary>
        public void SendData(IMarkupCommand command, TContext context)
        {
            foreach (var filter in _filters)
            {
                if (!filter(command, context))
                {
                    return;
                }
            }
            var markup = (MarkupCommandAttribute)Attribute.GetCustomAttribute(command.GetType(), typeof(MarkupCommandAttribute));
            _send(MarkupMessage.Format(markup.Name, command.Parameter));
        }
    }

    public class EventProcessor<TContext>
    {
        readonly Dictionary<string, List<KeyValuePair<Type, Action<IMarkupEvent, TContext>>>> _handlers =
            new Dictionary<string, List<KeyValuePair<Type, Action<IMarkupEvent, TContext>>>>();

        /// <summary>
        /// The handler receives the events named by the [MarkupEvent] of the type in its
        /// [MarkupEventHandler].
        /// </summary>
        public void AddEventHandler(Action<IMarkupEvent, TContext> handler)
        {
            Type eventType = handler.Method.GetCustomAttribute<MarkupEventHandlerAttribute>().EventType;
            string name = eventType.GetCustomAttribute<MarkupEventAttribute>().Name;
            List<KeyValuePair<Type, Action<IMarkupEvent, TContext>>> list;
            if (!_handlers.TryGetValue(name, out list))
            {
                _handlers[name] = list = new List<KeyValuePair<Type, Action<IMarkupEvent, TContext>>>();
            }
            list.Add(new KeyValuePair<Type, Action<IMarkupEvent, TContext>>(eventType, handler));
        }

        internal void Process(string line, TContext context)
        {
            List<KeyValuePair<Type, Action<IMarkupEvent, TContext>>> list;
            if (!_handlers.TryGetValue(MarkupMessage.GetName(line), out list))
            {
                return;
            }
            foreach (var entry in list)
            {
                var markupEvent = (IMarkupEvent)Activator.CreateInstance(entry.Key);
                PropertyInfo parameter = entry.Key.GetProperty("Parameter");
                parameter.SetValue(markupEvent, MarkupMessage.GetParameter(line, parameter.PropertyType));
                entry.Value(markupEvent, context);
            }
        }
    }

    public abstract class ProxyBase<TContext> : IIpc
    {
        readonly int _port;
        readonly SynchronizationContext _synchronizationContext;
        readonly object _writeLock = new object();
        StreamWriter _writer;

        protected ProxyBase(int port)
        {
            _port = port;
            _synchronizationContext = SynchronizationContext.Current;
            CommandTransmitter = new CommandTransmitter<TContext>(Send);
            EventProcessor = new EventProcessor<TContext>();
        }

        public IpcState State { get; private set; }

        protected IIpc Ipc
        {
            get { return this; }
        }

        protected CommandTransmitter<TContext> CommandTransmitter { get; private set; }

        protected EventProcessor<TContext> EventProcessor { get; private set; }

        protected abstract TContext Context { get; }

        protected abstract void ConfigureCommandTransmitter();

        protected abstract void ConfigureEventProcessor();

        protected virtual void OnIpcStateChanged(IIpc ipc)
        {
        }

        /// <summary>
        /// Configures both ends, then links in the background. The first attempt waits a moment so
        /// that nothing calls back before the derived constructor has finished.
        /// </summary>
        protected void Initialize()
        {
            ConfigureCommandTransmitter();
            ConfigureEventProcessor();
            var thread = new Thread(Link) { IsBackground = true, Name = "ProxyBase link " + _port };
            thread.Start();
        }

        void Link()
        {
            while (true)
            {
                bool linked = false;
                Thread.Sleep(200);
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, _port);
                        NetworkStream stream = client.GetStream();
                        var reader = new StreamReader(stream, Encoding.UTF8);
                        lock (_writeLock)
                        {
                            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                        }
                        linked = true;
                        SetState(IpcState.Connected);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string message = line;
                            Dispatch(() => EventProcessor.Process(message, Context));
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
                lock (_writeLock)
                {
                    _writer = null;
                }
                if (linked)
                {
                    SetState(IpcState.Disconnected);
                }
            }
        }

        void SetState(IpcState state)
        {
            Dispatch(() =>
            {
                State = state;
                OnIpcStateChanged(this);
            });
        }

        void Dispatch(Action action)
        {
            if (_synchronizationContext != null)
            {
                _synchronizationContext.Post(_ => action(), null);
            }
            else
            {
                action();
            }
        }

        void Send(string line)
        {
            lock (_writeLock)
            {
                if (_writer == null)
                {
                    return;
                }
                try
                {
                    _writer.WriteLine(line);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}

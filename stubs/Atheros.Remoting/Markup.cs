// Stand-in for the maker's IPC library (Atheros.Remoting): commands and events named by their
// markup attributes, sent one a line as "NAME <Parameter as XmlSerializer XML>".
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Atheros.Remoting
{
    /// <summary>
    /// The parameter of a message that carries none.
    /// </summary>
    public class Nil
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MarkupCommandAttribute : Attribute
    {
        public MarkupCommandAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MarkupEventAttribute : Attribute
    {
        public MarkupEventAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MarkupEventHandlerAttribute : Attribute
    {
        public MarkupEventHandlerAttribute(Type eventType)
        {
            EventType = eventType;
        }

        public Type EventType { get; private set; }
    }

    public interface IMarkupCommand
    {
        string Source { get; set; }

        object Parameter { get; }
    }

    public interface IMarkupEvent
    {
        object Parameter { get; }
    }

    public abstract class MarkupCommandBase<T> : IMarkupCommand
    {
        public T Parameter { get; set; }

        public string Source { get; set; }

        object IMarkupCommand.Parameter
        {
            get { return Parameter; }
        }
    }

    public abstract class MarkupEventBase<T> : IMarkupEvent
    {
        public T Parameter { get; set; }

        object IMarkupEvent.Parameter
        {
            get { return Parameter; }
        }
    }

    /// <summary>
    /// The line format both ends use: the message name, a space, then the parameter as XML on one
    /// line (absent for no parameter).
    /// </summary>
    public static class MarkupMessage
    {
        public static string Format(string name, object parameter)
        {
            if (parameter == null)
            {
                return name;
            }
            var settings = new XmlWriterSettings { Indent = false, NewLineHandling = NewLineHandling.Entitize, OmitXmlDeclaration = true };
            using (var text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text, settings))
                {
                    new XmlSerializer(parameter.GetType()).Serialize(writer, parameter);
                }
                return name + " " + text;
            }
        }

        public static string GetName(string line)
        {
            int space = line.IndexOf(' ');
            return space < 0 ? line : line.Substring(0, space);
        }

        public static object GetParameter(string line, Type type)
        {
            int space = line.IndexOf(' ');
            if (space < 0)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            using (var reader = new StringReader(line.Substring(space + 1)))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}

// Stand-in for the Silverlight runtime: the application object and its XAML loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs { }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class Application
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly Dictionary<string, Type> types = typeof(Application).Assembly.GetExportedTypes()
            .Where(t => t.Namespace.StartsWith("System.Windows")).ToDictionary(t => t.Name);

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;

        internal void RaiseStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            XElement root;
            // The assembly named in the URI is ignored: the XAML is read from the component's own
            // assembly, by the resource name after ;component/, whereas Silverlight resolves the
            // named assembly.
            using (IO.Stream stream = component.GetType().Assembly.GetManifestResourceStream(path.Substring(path.IndexOf(";component/") + 11)))
                root = XElement.Load(stream);
            Dictionary<string, object> names = new Dictionary<string, object>();
            ((FrameworkElement)component).names = names;
            Fill(component, root, component, names);
        }

        static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            string ns = element.Name.NamespaceName;
            Type type = ns.StartsWith("clr-namespace:")
                ? component.GetType().Assembly.GetType(ns.Substring(14).Split(';')[0] + "." + element.Name.LocalName, true)
                : types[element.Name.LocalName];
            object created = Activator.CreateInstance(type);
            Fill(created, element, component, names);
            return created;
        }

        static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            Type type = target.GetType();
            Storyboard storyboard = target as Storyboard;
            if (storyboard != null)
                storyboard.names = names;
            foreach (XAttribute a in element.Attributes())
            {
                if (a.IsNamespaceDeclaration)
                    continue;
                string member = a.Name.LocalName;
                int dot = member.IndexOf('.');
                EventInfo e = type.GetEvent(member);
                // Only x:Name goes into the name table; a plain Name attribute falls through to
                // the property setter and stays out of FindName, whereas Silverlight registers
                // both.
                if (a.Name.Namespace == x)
                {
                    if (member == "Name")
                    {
                        names[a.Value] = target;
                        PropertyInfo name = type.GetProperty("Name");
                        if (name != null)
                            name.SetValue(target, a.Value);
                    }
                }
                else if (dot > 0)
                {
                    MethodInfo set = types[member.Substring(0, dot)].GetMethod("Set" + member.Substring(dot + 1));
                    set.Invoke(null, new[] { target, Convert(a.Value, set.GetParameters()[1].ParameterType) });
                }
                else if (e != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, handler));
                }
                else
                {
                    PropertyInfo p = type.GetProperty(member);
                    p.SetValue(target, Convert(a.Value, p.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string member = child.Name.LocalName;
                int dot = member.IndexOf('.');
                if (dot > 0)
                {
                    foreach (XElement value in child.Elements())
                        Add(target, type.GetProperty(member.Substring(dot + 1)), value, component, names);
                }
                else
                    Add(target, type.GetProperty("Children") ?? type.GetProperty("Content"), child, component, names);
            }
        }

        static void Add(object target, PropertyInfo property, XElement element, object component, Dictionary<string, object> names)
        {
            object child = Create(element, component, names);
            object value = property.GetValue(target);
            if (value is ResourceDictionary)
                ((ResourceDictionary)value)[(string)element.Attribute(x + "Key") ?? (string)element.Attribute(x + "Name")] = child;
            else if (value is IList)
                ((IList)value).Add(child);
            else
                property.SetValue(target, child);
        }

        /// <summary>
        /// Handles enums, Duration as a TimeSpan, static properties named by the text, and
        /// ChangeType; Silverlight's converters also turn colour names and hex strings into
        /// brushes, which fail here.
        /// </summary>
        static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Duration))
                return new Duration(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
            PropertyInfo named = type.GetProperty(text, BindingFlags.Static | BindingFlags.Public);
            if (named != null)
                return named.GetValue(null);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}

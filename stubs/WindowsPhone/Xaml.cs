// Stand-in for the phone's XAML parser: applies an app's embedded .xaml to its component. It
// creates the elements whose types the stand-in has, sets the attributes that convert, hooks the
// events to the component's methods and registers x:Name and x:Key; anything else (theme
// resources, templates, setters, row definitions, designer attributes) is skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class Xaml
    {
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Media" };

        private static readonly string[] ContentProperties = { "Children", "Child", "Content", "Buttons" };

        /// <summary>
        /// The page class named by the x:Class of a .xaml in the assembly, or null.
        /// </summary>
        internal static Type PageType(Assembly assembly, Uri uri)
        {
            XElement root = Read(assembly, uri);
            return root == null ? null : assembly.GetType((string)root.Attribute(X + "Class"));
        }

        internal static void Load(object component, Uri uri)
        {
            FrameworkElement element = component as FrameworkElement;
            Dictionary<string, object> names = element != null ? element._names : new Dictionary<string, object>();
            Apply(component, Read(component.GetType().Assembly, uri), component, names);
        }

        /// <summary>
        /// Reads the embedded resource named by the Uri's last part ("/App;component/X.xaml" or "/X.xaml").
        /// </summary>
        private static XElement Read(Assembly assembly, Uri uri)
        {
            string name = uri.OriginalString.Substring(uri.OriginalString.LastIndexOf('/') + 1);
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        private static void Apply(object target, XElement element, object root, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                }
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.'))
                {
                    SetAttribute(target, attribute.Name.LocalName, attribute.Value, root);
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                if (parts.Length == 2)
                {
                    SetPropertyElement(target, child, parts[0], parts[1], root, names);
                    continue;
                }
                object value = Create(child, root, names);
                PropertyInfo content = ContentProperties.Select(n => target.GetType().GetProperty(n)).FirstOrDefault(p => p != null);
                if (value != null && content != null)
                {
                    SetOrAdd(target, content, value);
                }
            }
        }

        private static void SetAttribute(object target, string name, string text, object root)
        {
            EventInfo e = target.GetType().GetEvent(name);
            if (e != null)
            {
                MethodInfo handler = root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            object value = property != null && property.GetSetMethod() != null ? ConvertValue(text, property.PropertyType) : null;
            if (value != null)
            {
                property.SetValue(target, value);
            }
        }

        /// <summary>
        /// A property element: a list is added to, a dictionary takes x:Key, a single value is set,
        /// an attached property calls Owner.SetProperty.
        /// </summary>
        private static void SetPropertyElement(object target, XElement element, string owner, string name, object root, Dictionary<string, object> names)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            Type ownerType = property == null ? Resolve(element.Name.Namespace, owner, root) : null;
            MethodInfo attachedSetter = ownerType?.GetMethod("Set" + name);
            if (property == null && attachedSetter == null)
            {
                return;
            }
            foreach (XElement child in element.Elements())
            {
                object value = Create(child, root, names);
                if (value == null)
                {
                    continue;
                }
                if (attachedSetter != null)
                {
                    attachedSetter.Invoke(null, new[] { target, value });
                }
                else if (property.GetValue(target) is IDictionary dictionary)
                {
                    dictionary[(string)child.Attribute(X + "Key")] = value;
                }
                else
                {
                    SetOrAdd(target, property, value);
                }
            }
        }

        private static void SetOrAdd(object target, PropertyInfo property, object value)
        {
            if (property.GetValue(target) is IList list)
            {
                list.Add(value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }

        /// <summary>
        /// Creates an element and applies its XAML, or returns null when the stand-in has no such type.
        /// </summary>
        private static object Create(XElement element, object root, Dictionary<string, object> names)
        {
            Type type = Resolve(element.Name.Namespace, element.Name.LocalName, root);
            if (type == null || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object value = Activator.CreateInstance(type);
            Apply(value, element, root, names);
            return value;
        }

        /// <summary>
        /// The default XAML namespace maps to System.Windows, .Controls and .Media; clr-namespace:N to N.
        /// </summary>
        private static Type Resolve(XNamespace xmlNamespace, string name, object root)
        {
            string uri = xmlNamespace.NamespaceName;
            string[] namespaces = xmlNamespace == Presentation ? PresentationNamespaces
                : uri.StartsWith("clr-namespace:") ? new[] { uri.Substring(14).Split(';')[0] } : new string[0];
            foreach (string clrNamespace in namespaces)
            {
                foreach (Assembly assembly in new[] { typeof(Xaml).Assembly, root.GetType().Assembly })
                {
                    Type type = assembly.GetType(clrNamespace + "." + name);
                    if (type != null && type.IsPublic)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Converts an attribute's text: {StaticResource K} from the application's resources,
        /// else a string, number, bool or enum; null when it does not convert.
        /// </summary>
        private static object ConvertValue(string text, Type type)
        {
            if (text.StartsWith("{StaticResource "))
            {
                object resource;
                Application.Current.Resources.TryGetValue(text.Substring(16).TrimEnd('}').Trim(), out resource);
                return type.IsInstanceOfType(resource) ? resource : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

// A plain stand-in for Silverlight's XAML parser: it builds the elements of an embedded XAML file
// by reflection. Element to type (the default namespace is System.Windows.Controls,
// clr-namespace:N is N); attribute to property, {StaticResource K} or event; a property element
// fills that list or dictionary; content goes to the panel, the pivot or the Content property.
// What the stand-in has no property for is skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace WindowsPhone
{
    internal class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private readonly object component;
        private readonly Assembly assembly;
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        private XamlLoader(object component, Assembly assembly)
        {
            this.component = component;
            this.assembly = assembly;
        }

        /// <summary>Reads the XAML resource named after the file; null when there is none.</summary>
        internal static XElement Read(Assembly assembly, string file)
        {
            using (Stream stream = assembly.GetManifestResourceStream(file))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        /// <summary>Loads "/Assembly;component/File.xaml" into the component.</summary>
        internal static void Load(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Assembly assembly = Assembly.Load(parts[0]);
            var loader = new XamlLoader(component, assembly);
            loader.Fill(component, Read(assembly, parts[1]));
            if (component is FrameworkElement element)
                element.NameScope = loader.names;
        }

        /// <summary>A new instance of the x:Class of the app's page that the Uri names.</summary>
        internal static PhoneApplicationPage CreatePage(Uri source)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            XElement xaml = Read(assembly, source.OriginalString.TrimStart('/'));
            return xaml == null ? null : (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType((string)xaml.Attribute(X + "Class")));
        }

        private object Create(XElement element)
        {
            if (element.Name.LocalName == "DataTemplate")
                return new DataTemplate { Xaml = element };
            string space = element.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            string typeName = space + "." + element.Name.LocalName;
            object created = Activator.CreateInstance(typeof(Application).Assembly.GetType(typeName) ?? assembly.GetType(typeName, true));
            Fill(created, element);
            return created;
        }

        private void Fill(object target, XElement element)
        {
            Type type = target.GetType();
            // Attributes with a namespace or a dotted name, such as Grid.Row, are dropped in this
            // stub, whereas Silverlight's parser sets attached properties and x: directives; only
            // x:Name is kept.
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    type.GetProperty("Name")?.SetValue(target, attribute.Value);
                }
                else if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                {
                }
                else if (type.GetEvent(name) is EventInfo info)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, component, handler));
                }
                else if (type.GetProperty(name) is PropertyInfo property && property.CanWrite)
                {
                    object value = Value(attribute.Value, property.PropertyType);
                    if (value != null)
                        property.SetValue(target, value);
                }
            }

            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    object property = type.GetProperty(name.Substring(name.IndexOf('.') + 1))?.GetValue(target);
                    foreach (XElement item in child.Elements())
                    {
                        if (property is IDictionary dictionary)
                            dictionary.Add((string)item.Attribute(X + "Key"), Create(item));
                        else if (property is IList list)
                            list.Add(Create(item));
                    }
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child));
                else if (target is Pivot pivot)
                    pivot.Items.Add(Create(child));
                else
                    type.GetProperty("Content").SetValue(target, Create(child));
            }
        }

        /// <summary>An attribute's value as the property's type; null when it is to be skipped.</summary>
        private object Value(string text, Type type)
        {
            if (text.StartsWith("{StaticResource "))
            {
                string key = text.Substring(16).TrimEnd('}');
                if (component is FrameworkElement element && element.Resources.TryGetValue(key, out object resource))
                    return resource;
                // A key found in neither dictionary leaves the property unset here, whereas
                // Silverlight's parser fails with an error.
                return Application.Current.Resources.TryGetValue(key, out resource) ? resource : null;
            }
            // Markup extensions other than StaticResource, such as {Binding}, leave the property
            // unset in this stub, whereas Silverlight's parser applies them.
            if (text.StartsWith("{"))
                return null;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type.IsPrimitive)
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            // Types that need a converter, such as brushes or thicknesses, are skipped here,
            // whereas Silverlight's parser converts them from text.
            return null;
        }
    }
}

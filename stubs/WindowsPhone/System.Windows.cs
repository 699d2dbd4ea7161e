// A plain stand-in for Silverlight for Windows Phone's System.Windows: the application object, the
// element base classes, routed events and the message box. It draws nothing; what a page shows is
// read off its elements by WindowsPhone.Device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the elements of the XAML file that the Uri (/Assembly;component/File.xaml) names
        /// into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            WindowsPhone.XamlLoader.Load(component, resourceLocator);
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope = new Dictionary<string, object>();

        public string Name { get; set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public event EventHandler<RoutedEventArgs> Loaded;

        public object FindName(string name)
        {
            NameScope.TryGetValue(name, out object element);
            return element;
        }

        /// <summary>
        /// Raises Loaded on this element and on every element in it, as showing a page does.
        /// </summary>
        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (FrameworkElement element in Elements.ToList())
                element.RaiseLoaded();
        }

        /// <summary>The elements this one holds, in order.</summary>
        internal virtual IEnumerable<FrameworkElement> Elements => Enumerable.Empty<FrameworkElement>();

        /// <summary>What this element itself shows on the screen.</summary>
        internal virtual IEnumerable<string> Lines => Enumerable.Empty<string>();
    }

    /// <summary>
    /// Keeps the XAML of its content; the screen reads each item's {Binding P} values from it.
    /// </summary>
    public class DataTemplate
    {
        internal XElement Xaml;

        internal string Show(object item)
        {
            return string.Join(" / ", from attribute in Xaml.Descendants().Attributes()
                                      let binding = Regex.Match(attribute.Value, @"^\{Binding (\w+)\}$")
                                      where binding.Success
                                      select item.GetType().GetProperty(binding.Groups[1].Value)?.GetValue(item));
        }
    }

    /// <summary>The phone's message box: the message goes into the phone's log.</summary>
    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            WindowsPhone.Device.Log.Add("message: " + messageBoxText);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

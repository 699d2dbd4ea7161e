// A plain stand-in for the phone's parts of Silverlight for Windows Phone: pages, the frame and its
// navigation, the pivot, the web browser control, the application service, the tasks and the
// marketplace licence. Nothing is fetched: there is no network here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using WindowsPhone;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            BackKeyPress?.Invoke(this, e);
        }
    }

    /// <summary>
    /// The frame the app creates is the one the phone uses. Navigation goes by page Uri: the XAML
    /// resource the Uri names, its x:Class, a new instance.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public PhoneApplicationFrame()
        {
            Device.Frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            var page = XamlLoader.CreatePage(source);
            if (page == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            if (Content is PhoneApplicationPage current)
                backStack.Push(current);
            page.NavigationService = new NavigationService(this);
            Show(page);
            return true;
        }

        /// <summary>Shows the previous page again; false when there is none.</summary>
        internal bool GoBack()
        {
            if (backStack.Count == 0)
                return false;
            Show(backStack.Pop());
            return true;
        }

        internal void Show(PhoneApplicationPage page)
        {
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }

    public class Pivot : FrameworkElement
    {
        public List<object> Items { get; } = new List<object>();

        internal override IEnumerable<FrameworkElement> Elements => Items.OfType<FrameworkElement>();
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }

        internal override IEnumerable<string> Lines => new[] { Header + ":" };
    }

    /// <summary>Keeps the address it is sent to; nothing is fetched.</summary>
    public class WebBrowser : FrameworkElement
    {
        internal Uri Address;

        public void Navigate(Uri uri)
        {
            Address = uri;
        }

        internal override IEnumerable<string> Lines => new[] { "browser at " + Address };
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The app's lifetime events, raised by the phone, and the State that outlives deactivation.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseActivated() { Activated?.Invoke(this, new ActivatedEventArgs()); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Opens the phone's browser: the address goes into the phone's log.</summary>
    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            Device.Log.Add("browser: " + URL);
        }
    }

    /// <summary>
    /// Opens the app's marketplace page. Buying is not possible here: the licence stays trial.
    /// </summary>
    public class MarketplaceDetailTask
    {
        public void Show()
        {
            Device.Log.Add("marketplace: the app's page opened; nothing can be bought here");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// Answers trial, unpaid. Only a test's own call can set it bought.
    /// </summary>
    public class LicenseInformation
    {
        internal static bool Bought;

        public bool IsTrial()
        {
            return !Bought;
        }
    }
}

namespace Phone.Controls
{
    /// <summary>A plain stand-in for the ScrollableTextBlock control: its text, on the screen.</summary>
    public class ScrollableTextBlock : TextBlock
    {
    }
}

// A plain stand-in for Silverlight for Windows Phone's System.Windows.Controls: the panels, text,
// buttons and list box that the pages use, with no layout, drawing, styles or themes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<FrameworkElement> Elements => Children.OfType<FrameworkElement>();
    }

    /// <summary>
    /// Grid here has no RowDefinitions or ColumnDefinitions and arranges nothing, unlike
    /// Silverlight's Grid.
    /// </summary>
    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<FrameworkElement> Elements => Content is FrameworkElement element ? new[] { element } : base.Elements;
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class ButtonBase : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }

        internal override IEnumerable<string> Lines => new[] { "[" + Name + ": " + Content + "]" };
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        internal override IEnumerable<string> Lines => string.IsNullOrEmpty(Text) ? base.Lines : new[] { Text };
    }

    /// <summary>
    /// Carries no data here, unlike Silverlight's SelectionChangedEventArgs, which has AddedItems
    /// and RemovedItems.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ListBox : FrameworkElement
    {
        private IEnumerable itemsSource;
        private int selectedIndex = -1;

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// A new source clears the selection, as Silverlight's ListBox does.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                SelectedIndex = -1;
            }
        }

        /// <summary>
        /// SelectionChanged is raised on every change; an index outside the items throws.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                SelectedItem = value == -1 ? null : Items[value];
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        /// <summary>
        /// Set only through SelectedIndex in this stub, unlike Silverlight's ListBox, whose
        /// SelectedItem can also be set directly.
        /// </summary>
        public object SelectedItem { get; private set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private List<object> Items => itemsSource == null ? new List<object>() : itemsSource.Cast<object>().ToList();

        internal override IEnumerable<string> Lines => Items.Select((item, index) => "  " + index + ": " + (ItemTemplate == null ? item : ItemTemplate.Show(item)));
    }
}

// Stand-in for the Fluent ribbon control library, which the package registry here does not serve.
// It holds only the members that File Watcher's main window uses, built on WPF's own controls.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace Fluent
{
    /// <summary>
    /// The window that holds a ribbon: a plain Window.
    /// </summary>
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// A strip with a File button, which opens the Menu, and the headers of the visible contextual
    /// groups; below it the tabs, which the open Menu covers.
    /// </summary>
    [ContentProperty(nameof(Tabs))]
    public class Ribbon : Grid
    {
        private readonly StackPanel strip = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly ToggleButton fileButton = new ToggleButton { Content = "File", Padding = new Thickness(10, 2, 10, 2) };
        private readonly TabControl tabs = new TabControl();
        private Backstage menu;

        public Ribbon()
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition());
            strip.Children.Add(fileButton);
            Children.Add(strip);
            SetRow(tabs, 1);
            Children.Add(tabs);
            ContextualGroups.CollectionChanged += (sender, e) =>
            {
                foreach (UIElement group in e.NewItems)
                    strip.Children.Add(group);
            };
        }

        public ItemCollection Tabs => tabs.Items;

        public ObservableCollection<RibbonContextualTabGroup> ContextualGroups { get; } = new ObservableCollection<RibbonContextualTabGroup>();

        public Backstage Menu
        {
            get => menu;
            set
            {
                menu = value;
                // Added after the tabs, so that it covers them while it is open.
                SetRow(menu, 1);
                Children.Add(menu);
                fileButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(Backstage.IsOpen)) { Source = menu, Mode = BindingMode.TwoWay });
            }
        }
    }

    /// <summary>
    /// The File menu's pages, shown while IsOpen is true.
    /// </summary>
    public class Backstage : Border
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Backstage),
            new PropertyMetadata(false, (d, e) => ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public Backstage()
        {
            Visibility = Visibility.Collapsed;
            Background = SystemColors.WindowBrush;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }
    }

    /// <summary>
    /// Pages listed down the left. An item that is no page, such as a Button, stands in the list as
    /// it is.
    /// </summary>
    public class BackstageTabControl : TabControl
    {
        public BackstageTabControl()
        {
            TabStripPlacement = Dock.Left;
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;
    }

    public class BackstageTabItem : TabItem
    {
    }

    /// <summary>
    /// A button that shows its Header.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        public object Header
        {
            get => Content;
            set => Content = value;
        }
    }

    /// <summary>
    /// The header of a group of tabs, shown in the ribbon's strip while the group is visible.
    /// </summary>
    public class RibbonContextualTabGroup : Label
    {
        public object Header
        {
            get => Content;
            set => Content = value;
        }
    }

    /// <summary>
    /// A ribbon tab, hidden while its Group is collapsed.
    /// </summary>
    public class RibbonTabItem : TabItem
    {
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register(
            nameof(Group), typeof(RibbonContextualTabGroup), typeof(RibbonTabItem),
            new PropertyMetadata(null, OnGroupChanged));

        public RibbonContextualTabGroup Group
        {
            get => (RibbonContextualTabGroup)GetValue(GroupProperty);
            set => SetValue(GroupProperty, value);
        }

        private static void OnGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tab = (RibbonTabItem)d;
            if (e.NewValue == null)
                BindingOperations.ClearBinding(tab, VisibilityProperty);
            else
                tab.SetBinding(VisibilityProperty, new Binding(nameof(Visibility)) { Source = e.NewValue });
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // A tab that hides while selected hands the selection to the first tab.
            if (e.Property == VisibilityProperty && Visibility != Visibility.Visible && IsSelected && Parent is TabControl tabs)
                tabs.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// A titled box that lays its buttons out in a row.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RibbonGroupBox : GroupBox
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonGroupBox()
        {
            Content = panel;
        }

        public UIElementCollection Items => panel.Children;
    }
}

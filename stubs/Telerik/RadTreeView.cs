// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses
// (ParaEdit): RadTreeView with IsOptionElementsEnabled, the Checked event and a settable SelectedItem;
// RadTreeViewItem with IsChecked and the Click event. Both keep WPF's TreeView/TreeViewItem look; an item
// shows a check box before its header while its tree has IsOptionElementsEnabled set.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : TreeView
    {
        public static readonly DependencyProperty IsOptionElementsEnabledProperty =
            DependencyProperty.Register(nameof(IsOptionElementsEnabled), typeof(bool), typeof(RadTreeView), new PropertyMetadata(false));

        /// <summary>Raised (bubbling up from the item) when an item's IsChecked becomes true.</summary>
        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent(
            nameof(Checked), RoutingStrategy.Bubble, typeof(EventHandler<RadRoutedEventArgs>), typeof(RadTreeView));

        public bool IsOptionElementsEnabled
        {
            get { return (bool)GetValue(IsOptionElementsEnabledProperty); }
            set { SetValue(IsOptionElementsEnabledProperty, value); }
        }

        public event EventHandler<RadRoutedEventArgs> Checked
        {
            add { AddHandler(CheckedEvent, value); }
            remove { RemoveHandler(CheckedEvent, value); }
        }

        /// <summary>Settable, unlike TreeView's: setting an item selects it, null clears the selection.</summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                if (value is TreeViewItem item)
                    item.IsSelected = true;
                else if (value == null && base.SelectedItem is TreeViewItem selected)
                    selected.IsSelected = false;
            }
        }
    }

    public class RadTreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            nameof(IsChecked), typeof(bool?), typeof(RadTreeViewItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCheckedChanged));

        /// <summary>Raised when the item's header is clicked.</summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(EventHandler<RadRoutedEventArgs>), typeof(RadTreeViewItem));

        static RadTreeViewItem()
        {
            HeaderTemplateProperty.OverrideMetadata(typeof(RadTreeViewItem), new FrameworkPropertyMetadata(OptionHeaderTemplate()));
        }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public event EventHandler<RadRoutedEventArgs> Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A press on a nested item, the expander or the check box arrives here already handled.
            bool onThisHeader = !e.Handled && IsEnabled;
            base.OnMouseLeftButtonDown(e);
            if (onThisHeader)
                RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool?)e.NewValue == true)
                ((RadTreeViewItem)d).RaiseEvent(new RadRoutedEventArgs(RadTreeView.CheckedEvent, d));
        }

        // Header = [check box bound to IsChecked, shown when the tree's IsOptionElementsEnabled] + the header content.
        private static DataTemplate OptionHeaderTemplate()
        {
            var box = new FrameworkElementFactory(typeof(CheckBox));
            box.SetValue(MarginProperty, new Thickness(0, 0, 4, 0));
            box.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IsChecked))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadTreeViewItem), 1),
                Mode = BindingMode.TwoWay,
            });
            box.SetBinding(VisibilityProperty, new Binding(nameof(RadTreeView.IsOptionElementsEnabled))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadTreeView), 1),
                Converter = new BooleanToVisibilityConverter(),
                FallbackValue = Visibility.Collapsed,
            });
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding());
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(box);
            panel.AppendChild(content);
            var template = new DataTemplate { VisualTree = panel };
            template.Seal();
            return template;
        }
    }
}

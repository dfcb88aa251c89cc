// Stand-in for Sharpnado.Presentation.Forms' tabs (not served here): a tab bar whose tapped item
// becomes the selected index, and a view switcher that shows the child at the selected index.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public abstract class TabItem : ContentView
    {
    }

    public class BottomTabItem : TabItem
    {
        readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public BottomTabItem()
        {
            Content = _label;
        }

        public string Label
        {
            get => _label.Text;
            set => _label.Text = value;
        }
    }

    [ContentProperty(nameof(Tabs))]
    public class TabHostView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay);

        public TabHostView()
        {
            Tabs.CollectionChanged += OnTabsChanged;
        }

        public ObservableCollection<TabItem> Tabs { get; } = new ObservableCollection<TabItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        void OnTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TabItem tab in e.NewItems)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, a) => SelectedIndex = Tabs.IndexOf(tab);
                tab.GestureRecognizers.Add(tap);
                ColumnDefinitions.Add(new ColumnDefinition());
                Children.Add(tab, Children.Count, 0);
            }
        }
    }

    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0,
            propertyChanged: (bindable, oldValue, newValue) => ((ViewSwitcher)bindable).ShowSelected());

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            ShowSelected();
        }

        void ShowSelected()
        {
            for (var i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i == SelectedIndex;
        }
    }
}

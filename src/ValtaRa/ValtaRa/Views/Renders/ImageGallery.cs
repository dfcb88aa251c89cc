/*
 * Shows a bindable collection as a horizontally scrolling row of views, one per item, each made
 * from ItemTemplate and bound to its item. Setting ItemsSource rebuilds the row and moves the
 * change subscription from the old collection to the new one. Add notifications then append views,
 * while Replace, Move and Reset rebuild from the current ItemsSource. SelectedIndex is a two-way
 * bindable value that is only stored here, for bindings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ValtaRa.Views.Renders
{
    /// <summary>
    /// A horizontal strip with one view from ItemTemplate per item of ItemsSource. Children are
    /// the item views; their parent is the strip, whose parent is the gallery.
    /// </summary>
    public class ImageGallery : ScrollView
    {
        /// <summary>
        /// Holds the item views and serves as the ScrollView's Content. Children exposes its list
        /// directly, so any change made there changes what is shown.
        /// </summary>
        readonly StackLayout _strip = new StackLayout { Orientation = StackOrientation.Horizontal };

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IEnumerable),
            declaringType: typeof(ImageGallery),
            propertyChanged: (bindable, oldValue, newValue) => ((ImageGallery)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue)
        );

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            propertyName: "SelectedIndex",
            returnType: typeof(int),
            declaringType: typeof(ImageGallery),
            defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay
        );

        public ImageGallery()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = _strip;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// This is not bindable and is read only when a view is made. It must therefore be set
        /// before ItemsSource holds any item: while it is null, AddItem throws. Changing it later
        /// affects only views made afterwards.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }

        public IList<View> Children => _strip.Children;

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += OnItemsChanged;
            // Old views are dropped before the rebuild, so a null ItemsSource leaves the strip
            // empty.
            Children.Clear();
            if (newValue != null)
                foreach (var item in newValue)
                    AddItem(item);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added item's view goes after the existing ones, in NewItems order.
                foreach (var item in e.NewItems)
                    AddItem(item);
            }
            else if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                OnItemsSourceChanged(null, ItemsSource);
            }
        }

        void AddItem(object item)
        {
            var view = (View)ItemTemplate.CreateContent();
            Children.Add(view);
            // The context is set after the view joins the strip. Its bindings first resolve
            // against the inherited context, then against the item.
            view.BindingContext = item;
        }
    }
}

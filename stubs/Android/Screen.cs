// Stands in for the phone's display (the Android renderers): what the top page, the top popup and
// the open dialogs show, as numbered lines of text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Services;
using Prism.Navigation;
using ValtaRa.Views.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace ValtaRa.Droid
{
    /// <summary>
    /// One reading of the screen: the top page, then the top popup over it, then the open alerts,
    /// the loading indicator and what the phone did outside the app. Each line holds one element,
    /// or the elements of a horizontal stack.
    /// </summary>
    public class Screen
    {
        /// <summary>An element shown: Name is what names it, Text what the screen shows.</summary>
        public class Item
        {
            public object Target;
            public string Name;
            public string Text;
        }

        /// <summary>A list row: the list, its index and its cell.</summary>
        public class Row
        {
            public ListView List;
            public int Index;
            public Cell Cell;
        }

        public class Line
        {
            public readonly List<Item> Items = new List<Item>();
            /// <summary>0 the page, 1 the popup, 2 the dialogs: higher ones are on top.</summary>
            public int Layer;
            public Row Row;
            public bool FirstOfRow;
            public string Label;

            public override string ToString()
            {
                var text = Label ?? string.Join("  ", Items.Select(i => i.Text));
                return Row == null ? text : (FirstOfRow ? "- " : "  ") + text;
            }
        }

        public readonly List<Line> Lines = new List<Line>();
        /// <summary>The visible lists, in the order shown.</summary>
        public readonly List<(ListView List, int Layer)> Lists = new List<(ListView, int)>();

        int _layer;
        Row _row;
        Line _inline;

        /// <summary>Reads what the screen shows now.</summary>
        public static Screen Read()
        {
            var screen = new Screen();
            var page = PageNavigationService.TopPage();
            if (page != null)
                screen.Walk(page);
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                screen._layer = 1;
                screen.Lines.Add(new Line { Layer = 1, Label = "-- popup --" });
                screen.Walk(popup);
            }
            screen._layer = 2;
            foreach (var alert in Platform.Alerts)
            {
                var text = string.Join(": ", new[] { alert.Title, alert.Message }.Where(t => !string.IsNullOrEmpty(t)));
                screen.Add(alert, text, (alert.Accept == null ? "ALERT " : "CONFIRM ") + text);
                screen._inline = screen.NewLine();
                if (alert.Accept != null)
                    screen.Add((alert, true), alert.Accept, $"<{alert.Accept}>");
                screen.Add((alert, false), alert.Cancel, $"<{alert.Cancel}>");
                screen._inline = null;
            }
            if (Platform.Loading)
                screen.Add(null, "loading", "(loading)");
            foreach (var notice in Platform.Notices)
                screen.Add(null, notice, $"({notice})");
            return screen;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            for (var i = 0; i < Lines.Count; i++)
                text.AppendLine($"{i + 1,3}  {Lines[i]}");
            return text.ToString();
        }

        /// <summary>
        /// The element named by TEXT (the first on top showing it, else the first whose text
        /// contains it), by TEXT@ROW (TEXT in the list row showing ROW) or by #N (line N); null if
        /// none.
        /// </summary>
        public (Line Line, Item Item)? Find(string name, Func<Item, bool> kind = null)
        {
            kind = kind ?? (i => true);
            if (name.StartsWith("#") && int.TryParse(name.Substring(1), out var number))
            {
                if (number < 1 || number > Lines.Count) return null;
                var line = Lines[number - 1];
                var item = line.Items.FirstOrDefault(kind);
                return item == null ? ((Line, Item)?)null : (line, item);
            }
            var at = name.LastIndexOf('@');
            if (at > 0)
            {
                var row = Match(name.Substring(at + 1), i => true, null)?.Line.Row;
                if (row != null)
                    return Match(name.Substring(0, at), kind, row);
            }
            return Match(name, kind, null);
        }

        (Line Line, Item Item)? Match(string name, Func<Item, bool> kind, Row row)
        {
            var items = Lines.OrderByDescending(l => l.Layer)
                .Where(l => row == null || l.Row == row)
                .SelectMany(l => l.Items.Where(kind).Select(i => (Line: l, Item: i)))
                .Where(e => e.Item.Name != null)
                .ToList();
            foreach (var e in items)
                if (e.Item.Name == name) return e;
            foreach (var e in items)
                if (e.Item.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) return e;
            return null;
        }

        /// <summary>Whether the screen shows the text anywhere.</summary>
        public bool Shows(string text) => Lines.Any(l => l.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);

        Line NewLine()
        {
            var line = new Line { Layer = _layer, Row = _row, FirstOfRow = _row != null && Lines.LastOrDefault()?.Row != _row };
            Lines.Add(line);
            return line;
        }

        void Add(object target, string name, string text)
        {
            (_inline ?? NewLine()).Items.Add(new Item { Target = target, Name = name, Text = text });
        }

        void Walk(Element element)
        {
            // Only IsVisible hides an element here. One that is scrolled out of view, clipped,
            // zero-sized or at Opacity 0 is still listed, unlike on a phone's display.
            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case CircleLabelView circle:
                    // The Android renderer shows TextRadial in place of the label's text.
                    if (!string.IsNullOrEmpty(circle.TextRadial))
                        Add(circle, circle.TextRadial, circle.TextRadial);
                    return;
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrEmpty(text))
                        Add(label, text, text);
                    return;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Add(entry, entry.Placeholder, $"[{entry.Placeholder}: {shown}]");
                    return;
                case Editor editor:
                    Add(editor, editor.Placeholder ?? "editor", $"[{editor.Placeholder ?? "editor"}: {editor.Text}]");
                    return;
                case Button button:
                    Add(button, button.Text, $"<{button.Text}>");
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-";
                    var title = string.IsNullOrEmpty(picker.Title) ? string.Empty : picker.Title + ": ";
                    Add(picker, picker.Title, $"{{{title}{selected}, {picker.Items.Count} items}}");
                    return;
                case CheckBox check:
                    Add(check, null, check.IsChecked ? "[x]" : "[ ]");
                    return;
                case CustomWebView web:
                    if (!string.IsNullOrEmpty(web.PdfPath))
                    {
                        // A path that is not rooted is an app asset, as the Android renderer loads it.
                        var pdf = Path.Combine(AppContext.BaseDirectory, "Assets", web.PdfPath);
                        Add(web, web.PdfPath, File.Exists(pdf) ? $"(pdf {web.PdfPath}, {new FileInfo(pdf).Length} bytes)" : $"(pdf {web.PdfPath})");
                    }
                    return;
                case Image image:
                    var source = image.Source is FileImageSource file ? file.File
                        : image.Source is UriImageSource uri ? uri.Uri?.ToString()
                        : image.Source != null ? "stream" : null;
                    if (!string.IsNullOrEmpty(source))
                        Add(image, source, $"(image {source})");
                    return;
                case Map map:
                    if (map.VisibleRegion != null)
                        Add(map, "map", $"(map at {map.VisibleRegion.Center.Latitude}, {map.VisibleRegion.Center.Longitude}, radius {map.VisibleRegion.Radius.Meters:0} m)");
                    if (map is CMap custom && custom.CustomPins != null)
                    {
                        foreach (var pin in custom.CustomPins)
                            Add(pin, pin.Pin.Label, $"(pin {pin.Pin.Label}, {pin.Pin.Address})");
                    }
                    else
                    {
                        foreach (var pin in map.Pins)
                            Add(pin, pin.Label, $"(pin {pin.Label}, {pin.Address})");
                    }
                    return;
                case ListView list:
                    WalkRows(list);
                    return;
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal && _inline == null:
                    _inline = NewLine();
                    foreach (var child in stack.Children)
                        Walk(child);
                    if (_inline.Items.Count == 0)
                        Lines.Remove(_inline);
                    _inline = null;
                    return;
            }
            var children = element is Grid grid
                ? grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).Cast<Element>()
                : ((IElementController)element).LogicalChildren;
            foreach (var child in children.ToList())
                Walk(child);
        }

        void WalkRows(ListView list)
        {
            Lists.Add((list, _layer));
            if (list.IsRefreshing)
                Add(list, "refreshing", "(refreshing)");
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            // Every row is walked, not only those scrolled into view as on a phone's list. Rows
            // far down therefore still appear and can be tapped or selected.
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = rows[i];
                _row = new Row { List = list, Index = i, Cell = cell };
                switch (cell)
                {
                    case ViewCell viewCell:
                        Walk(viewCell.View);
                        break;
                    case TextCell textCell:
                        Add(textCell, textCell.Text, textCell.Text);
                        if (!string.IsNullOrEmpty(textCell.Detail))
                            Add(textCell, textCell.Detail, textCell.Detail);
                        break;
                }
                _row = null;
            }
        }
    }
}

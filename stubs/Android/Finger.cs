// Stands in for the phone's touch screen, keyboard and settings (the input side of the Android
// renderers, the camera, the network switch, the calendar app): one command, then the screen.
using System;
using System.IO;
using System.Linq;
using System.Text;
using MyCompanion.Droid;
using Plugin.Media;
using ValtaRa.Views.Renders;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValtaRa.Droid
{
    /// <summary>
    /// Commands: show; type FIELD=TEXT; tap, hold, select, check ELEMENT; pick TEXT; refresh;
    /// pin LABEL; photo FILE; offline; online; calendar; wait TEXT. ELEMENT is TEXT, TEXT@ROW or
    /// #N (line N of the last screen).
    /// </summary>
    public class Finger
    {
        Screen _last;
        Screen _screen;

        /// <summary>Does one command and returns what follows it: any message, then the screen.</summary>
        public string Do(string command)
        {
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var argument = space < 0 ? string.Empty : command.Substring(space + 1).Trim();
            string message;
            switch (verb)
            {
                case "show": message = Show(); break;
                case "type": message = Type(argument); break;
                case "tap": message = Tap(argument); break;
                case "hold": message = Hold(argument); break;
                case "select": message = Select(argument); break;
                case "pick": message = Pick(argument); break;
                case "check": message = Check(argument); break;
                case "refresh": message = Refresh(); break;
                case "pin": message = Pin(argument); break;
                case "photo": message = Photo(argument); break;
                case "offline": message = Network(NetworkAccess.None); break;
                case "online": message = Network(NetworkAccess.Internet); break;
                case "calendar": message = Calendar(); break;
                case "wait": message = Wait(argument); break;
                default: message = $"! unknown command: {verb}"; break;
            }
            _last = Screen.Read();
            Platform.ClearNotices();
            return (message == null ? string.Empty : message + Environment.NewLine) + _last;
        }

        string Show()
        {
            Platform.Run(null);
            return null;
        }

        string Type(string argument)
        {
            var equals = argument.IndexOf('=');
            if (equals < 0) return "! type FIELD=TEXT";
            var field = argument.Substring(0, equals).Trim();
            var found = Find(field, i => i.Target is InputView);
            if (found == null) return NotFound(field);
            // Sets the whole text at once, so TextChanged fires once and the field never gets
            // Focused. On a phone, the field is focused first and each key changes the text.
            Platform.Run(() => ((InputView)found.Value.Item.Target).Text = argument.Substring(equals + 1));
            return null;
        }

        string Tap(string name)
        {
            var found = Find(name);
            if (found == null) return NotFound(name);
            var target = found.Value.Item.Target;
            if (target is ValueTuple<AlertArguments, bool> answer)
            {
                Platform.Answer(answer.Item1, answer.Item2);
                return null;
            }
            if (target is CustomPin pin)
                return Tap(pin);
            // The element, else its nearest ancestor that takes a tap.
            for (var element = target as Element; element != null && !(element is Page); element = element.Parent)
            {
                switch (element)
                {
                    case CustomImage image:
                        // As the Android image renderer's click does.
                        Platform.Run(image.ShowPreview);
                        return null;
                    case Button button:
                        if (!button.IsEnabled) return "(nothing happens: disabled)";
                        Platform.Run(button.SendClicked);
                        return null;
                    case CheckBox check:
                        Platform.Run(() => check.IsChecked = !check.IsChecked);
                        return null;
                    case InputView _:
                    case Picker _:
                        // The field takes the tap and gets the focus; type and pick fill it.
                        return null;
                    case Cell _:
                        return Select(found.Value.Line.Row);
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        Platform.Run(() =>
                        {
                            // Fires every tap recognizer, whatever its NumberOfTapsRequired. A
                            // single tap on a phone does not fire those that need two.
                            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                                tap.SendTapped(view);
                        });
                        return null;
                }
            }
            return "(nothing happens)";
        }

        string Hold(string name)
        {
            var found = Find(name);
            if (found == null) return NotFound(name);
            // As the Android image renderer's long click does.
            for (var element = found.Value.Item.Target as Element; element != null; element = element.Parent)
            {
                if (element is CustomImage image)
                {
                    Platform.Run(image.LongTap);
                    return null;
                }
            }
            return "(nothing happens)";
        }

        string Select(string name)
        {
            var found = Find(name);
            if (found == null) return NotFound(name);
            return found.Value.Line.Row == null ? $"! \"{name}\" is in no list row" : Select(found.Value.Line.Row);
        }

        /// <summary>A tap on a list row, as the Android list view reports it.</summary>
        static string Select(Screen.Row row)
        {
            Platform.Run(() => row.List.NotifyRowTapped(row.Index, row.Cell));
            return null;
        }

        string Pick(string text)
        {
            var picker = Screen.Read().Lines.OrderByDescending(l => l.Layer)
                .SelectMany(l => l.Items).Select(i => i.Target).OfType<Picker>()
                .FirstOrDefault(p => p.Items.Contains(text));
            if (picker == null) return $"! no picker offers \"{text}\"";
            // Sets the index directly. On a phone, the picker's list dialog must first be opened
            // by a tap.
            Platform.Run(() => picker.SelectedIndex = picker.Items.IndexOf(text));
            return null;
        }

        string Check(string name)
        {
            var found = Find(name);
            if (found == null) return NotFound(name);
            var line = found.Value.Line;
            var check = line.Items.Select(i => i.Target).OfType<CheckBox>().FirstOrDefault()
                ?? _screen.Lines.Where(l => line.Row != null && l.Row == line.Row)
                    .SelectMany(l => l.Items).Select(i => i.Target).OfType<CheckBox>().FirstOrDefault();
            if (check == null) return $"! no check box on the line or row of \"{name}\"";
            Platform.Run(() => check.IsChecked = !check.IsChecked);
            return null;
        }

        static string Refresh()
        {
            var list = Screen.Read().Lists.OrderByDescending(l => l.Layer).Select(l => l.List)
                .FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (list == null) return "! no list to pull";
            var controller = (IListViewController)list;
            if (!controller.RefreshAllowed) return "(nothing happens)";
            Platform.Run(controller.SendRefreshing);
            return null;
        }

        string Pin(string label)
        {
            var found = Find(label, i => i.Target is CustomPin);
            return found == null ? NotFound(label) : Tap((CustomPin)found.Value.Item.Target);
        }

        /// <summary>A tap on a map pin, as the Android map renderer reports it.</summary>
        static string Tap(CustomPin pin)
        {
            Platform.Run(() => pin.Action.Invoke(pin, pin.Pin.Label, pin.TypePlace, pin.Pin.Address));
            return null;
        }

        static string Photo(string file)
        {
            var camera = (MediaImplementation)CrossMedia.Current;
            if (file == string.Empty)
            {
                camera.PhotoInFrontOfCamera = null;
                return "(no camera)";
            }
            if (!File.Exists(file)) return $"! no file {file}";
            camera.PhotoInFrontOfCamera = Path.GetFullPath(file);
            return null;
        }

        static string Network(NetworkAccess access)
        {
            Connectivity.NetworkAccess = access;
            Platform.Run(null);
            return null;
        }

        static string Calendar()
        {
            var events = CalendarEvent.Events();
            if (events.Count == 0) return "calendar: no events";
            var text = new StringBuilder("calendar:");
            foreach (var e in events)
                text.Append($"{Environment.NewLine}  {e.Id}  {e.Start:yyyy-MM-dd HH:mm} to {e.End:yyyy-MM-dd HH:mm}  {e.Title}  (reminder {e.ReminderMinutes} min before)");
            return text.ToString();
        }

        static string Wait(string text)
        {
            return Platform.RunUntil(null, () => Screen.Read().Shows(text), TimeSpan.FromSeconds(30)) ? null : $"! \"{text}\" did not show in 30 s";
        }

        /// <summary>Finds #N on the last screen shown, anything else on the screen now.</summary>
        (Screen.Line Line, Screen.Item Item)? Find(string name, Func<Screen.Item, bool> kind = null)
        {
            _screen = name.StartsWith("#") && _last != null ? _last : Screen.Read();
            return _screen.Find(name, kind);
        }

        static string NotFound(string name) => $"! \"{name}\" is not on the screen";
    }
}

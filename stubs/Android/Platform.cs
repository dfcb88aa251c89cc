// Stands in for the Android host's part of Xamarin.Forms (Forms.Init in MainActivity and the
// Android platform): platform services with RuntimePlatform "Android", the main thread, the
// device services, and the alerts, confirms and loading indicator that the platform shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Interfaces;
using MyCompanion.DataBase.Interfaces;
using MyCompanion.Droid;
using MyCompanion.Droid.Services;
using MyCompanion.Services;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValtaRa.Droid
{
    /// <summary>MainActivity's AndroidInitializer: nothing is registered for the platform.</summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry container)
        {
        }
    }

    /// <summary>
    /// The phone: Init sets up Xamarin.Forms and the device services once; Start creates the app
    /// as MainActivity does; Run does work on the main thread and returns when the screen is
    /// stable. The thread that calls Run is the main thread.
    /// </summary>
    public static class Platform
    {
        static readonly MainThread Main = new MainThread();
        static readonly object Subscriber = new object();
        static readonly List<AlertArguments> OpenAlerts = new List<AlertArguments>();
        static readonly List<string> OpenNotices = new List<string>();
        static bool _initialized;

        /// <summary>The open alerts and confirms, the last one on top.</summary>
        public static IReadOnlyList<AlertArguments> Alerts
        {
            get { lock (OpenAlerts) return OpenAlerts.ToList(); }
        }

        /// <summary>Whether the loading indicator shows.</summary>
        public static bool Loading { get; private set; }

        /// <summary>The top popup, else the top page.</summary>
        public static Page TopPage => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? PageNavigationService.TopPage();

        public static void Init()
        {
            lock (Subscriber)
            {
                if (_initialized) return;
                _initialized = true;
                // Xamarin.Android sets HOME to the app's files folder, which is the personal folder
                // (SpecialFolder.Personal and MyDocuments); here the personal folder is HOME.
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));
                Device.PlatformServices = new PlatformServices();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<ISQLite, SQLite_Android>();
                DependencyService.Register<ICountry, Countries>();
                DependencyService.Register<IDownloader, Downloader>();
                DependencyService.Register<IGalleryViewer, GalleryViewer>();
                DependencyService.Register<IAzureBlob, AzureBlob>();
                DependencyService.Register<ICalendarEvent, CalendarEvent>();
                DependencyService.Register<ICall, Call>();
                DependencyService.Register<ILoadWebPage, LoadWebPage>();
                SubscribeDialogs();
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }
        }

        static void SubscribeDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, "Xamarin.SendAlert", (page, alert) =>
            {
                lock (OpenAlerts) OpenAlerts.Add(alert);
            });
            MessagingCenter.Subscribe<Page, bool>(Subscriber, "Xamarin.BusySet", (page, busy) => Loading = busy);
        }

        /// <summary>
        /// Creates the app as MainActivity does, on a screen with nothing open and, as in a new
        /// process, nothing of an app started before listening for messages; it shows LoginView.
        /// </summary>
        public static App Start()
        {
            Init();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            SubscribeDialogs();
            lock (OpenAlerts) OpenAlerts.Clear();
            Loading = false;
            ClearNotices();
            App app = null;
            Run(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                app = new App(new AndroidInitializer());
            });
            return app;
        }

        /// <summary>Runs the action on the main thread, then the work it leaves, until the screen is stable.</summary>
        public static void Run(Action action)
        {
            RunUntil(action, null, TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Runs the action on the main thread, then the work it leaves, until done() holds (or, with
        /// no done, until the screen is stable); false when the timeout came first.
        /// </summary>
        public static bool RunUntil(Action action, Func<bool> done, TimeSpan timeout)
        {
            Init();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Main);
            Main.Thread = Thread.CurrentThread;
            try
            {
                if (action != null)
                    Main.Post(_ => action(), null);
                var shown = Main.Pump(done, timeout);
                if (done != null)
                    Main.Pump(null, timeout);
                return shown;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Answers an open alert or confirm as a tap on its button does.</summary>
        public static void Answer(AlertArguments alert, bool accept)
        {
            lock (OpenAlerts) OpenAlerts.Remove(alert);
            Run(() => alert.SetResult(accept));
        }

        /// <summary>Says what the phone did outside the app (a call, a web page); the screen shows it until cleared.</summary>
        public static void Notice(string text)
        {
            lock (OpenNotices) OpenNotices.Add(text);
        }

        /// <summary>What the phone did outside the app since the notices were last cleared.</summary>
        public static IReadOnlyList<string> Notices
        {
            get { lock (OpenNotices) return OpenNotices.ToList(); }
        }

        public static void ClearNotices()
        {
            lock (OpenNotices) OpenNotices.Clear();
        }

        /// <summary>
        /// The main thread's queue: work posted to it runs in order on the thread that pumps it, as
        /// Android's main looper runs it.
        /// </summary>
        sealed class MainThread : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();

            public Thread Thread;

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue)
                {
                    _queue.Enqueue((d, state));
                    Monitor.Pulse(_queue);
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>
            /// Runs posted work until done() holds, or with no done until nothing was posted, no
            /// HTTP request was open, no work was queued on the thread pool and no loading indicator
            /// showed for a moment; false when the timeout came first.
            /// </summary>
            public bool Pump(Func<bool> done, TimeSpan timeout)
            {
                var total = Stopwatch.StartNew();
                var quiet = Stopwatch.StartNew();
                while (true)
                {
                    (SendOrPostCallback Callback, object State) work = default;
                    lock (_queue)
                    {
                        if (_queue.Count > 0)
                            work = _queue.Dequeue();
                    }
                    if (work.Callback != null)
                    {
                        try
                        {
                            work.Callback(work.State);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine($"app: unhandled {e}");
                        }
                        quiet.Restart();
                        continue;
                    }
                    // An open request, work queued on the thread pool or a shown loading indicator
                    // means an answer is still coming.
                    if (HttpWatch.Open > 0 || Loading || ThreadPool.PendingWorkItemCount > 0)
                        quiet.Restart();
                    if (done != null ? done() : quiet.ElapsedMilliseconds >= 200)
                        return true;
                    if (total.Elapsed > timeout)
                        return false;
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                            Monitor.Wait(_queue, 10);
                    }
                }
            }
        }

        /// <summary>Counts the HTTP requests in flight, from HttpClient's diagnostic events.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public static int Open;

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref Open);
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref Open);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        public class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Xamarin.Forms' platform services, as the Android platform gives them.</summary>
        sealed class PlatformServices : IPlatformServices
        {
            static readonly HttpClient Client = new HttpClient();

            public bool IsInvokeRequired => Thread.CurrentThread != Main.Thread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Main.Post(_ => action(), null);

            public Ticker CreateTicker() => new MainThreadTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Client.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Notice($"the browser opens {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));
            }

            public void QuitApplication()
            {
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }

        /// <summary>Drives animations from the main thread, a frame every 16 ms.</summary>
        sealed class MainThreadTicker : Ticker
        {
            bool _enabled;

            protected override void EnableTimer()
            {
                _enabled = true;
                Tick();
            }

            protected override void DisableTimer() => _enabled = false;

            void Tick() => Task.Delay(16).ContinueWith(_ => Device.BeginInvokeOnMainThread(() =>
            {
                if (!_enabled) return;
                SendSignals();
                Tick();
            }));
        }
    }
}

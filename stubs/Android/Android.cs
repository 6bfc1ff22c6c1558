// Stand-in for Mono.Android: activities and their start, intents, the main thread's looper, the web view and
// its clients. Nothing is drawn and nothing is fetched.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        /// <summary>The back button: the activity would finish and the launcher show again.</summary>
        public virtual void OnBackPressed() { }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    /// <summary>The system's side of an activity's start.</summary>
    public static class Instrumentation
    {
        /// <summary>Starts the app's MainLauncher activity in a new process, as Android does at launch, with this intent.</summary>
        public static Activity LaunchMainActivity(Assembly app, Intent intent)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Process.Restart();
            Looper.PrepareMainLooper();
            var activity = (Activity)System.Activator.CreateInstance(type);
            activity.Intent = intent;
            Looper.MainLooper.Run(() => activity.PerformCreate(null));
            return activity;
        }
    }
}

namespace Android.Content
{
    using Android.Net;
    using Android.OS;

    public class Context
    {
        /// <summary>An ACTION_VIEW intent opens its address in the phone's browser.</summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionView)
                Log.Warning("browser", intent.Data?.ToString());
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }

        public Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Uri Data { get; }
        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }
    }
}

namespace Android.Net
{
    public sealed class Uri
    {
        readonly string _text;

        Uri(string text) => _text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _text;
    }
}

namespace Android.Graphics
{
    public sealed class Bitmap { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>The app's resource ids are final here: nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Views
{
    /// <summary>Views and touches: the renderers import this namespace and use nothing from it.</summary>
    public static class ViewsInfo { }
}

namespace Android.OS
{
    public sealed class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;

        public ICollection<string> KeySet() => _values.Keys;

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }

    public sealed class Message { }

    public static class Process
    {
        static int _pid;

        public static int MyPid() => _pid;

        internal static void Restart() => _pid++;
    }

    /// <summary>The main thread's message queue, as the synchronization context of the app's UI work.</summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        int _operations;

        public static Looper MainLooper { get; private set; }

        public static void PrepareMainLooper() => MainLooper = new Looper();

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>Runs work on the calling thread as the main thread.</summary>
        public void Run(Action work)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                work();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs the queued work until the app has settled: nothing queued and no asynchronous
        /// operation pending, or one waiting for the user; at most for the time-out.</summary>
        public void Loop(Func<bool> waitingForUser, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            Run(() =>
            {
                while (DateTime.UtcNow < end)
                {
                    if (_queue.TryTake(out var item, 20))
                        item.Callback(item.State);
                    else if (Volatile.Read(ref _operations) == 0 || waitingForUser())
                        return;
                }
            });
        }
    }
}

namespace Android.Webkit
{
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Uri = Android.Net.Uri;

    public interface IWebResourceRequest
    {
        bool HasGesture { get; }
        Uri Url { get; }
    }

    public class WebViewClient
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public class WebChromeClient
    {
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;
    }

    /// <summary>Reports each load to its clients on the main looper, after the call that asked for it has returned.</summary>
    public class WebView
    {
        WebViewClient _client = new WebViewClient();
        WebChromeClient _chromeClient = new WebChromeClient();
        string _hitLink;

        public WebView(Context context) => Context = context;

        public Context Context { get; }
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;

        public void LoadUrl(string url)
        {
            Looper.MainLooper.Post(_ =>
            {
                Url = url;
                _client.OnPageStarted(this, url, null);
            }, null);
            Looper.MainLooper.Post(_ => _client.OnPageFinished(this, url), null);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) =>
            LoadUrl(baseUrl ?? "about:blank");

        public HitTestResult GetHitTestResult() => new HitTestResult(_hitLink);

        /// <summary>The user taps a link in the shown page.</summary>
        public void TapLink(string url)
        {
            if (!_client.ShouldOverrideUrlLoading(this, new Request(url)))
                LoadUrl(url);
        }

        /// <summary>The user taps a link that opens a new window.</summary>
        public void TapNewWindowLink(string url)
        {
            _hitLink = url;
            _chromeClient.OnCreateWindow(this, false, true, new Message());
        }

        public sealed class HitTestResult
        {
            internal HitTestResult(string extra) => Extra = extra;

            public string Extra { get; }
        }

        sealed class Request : IWebResourceRequest
        {
            public Request(string url) => Url = Uri.Parse(url);

            public bool HasGesture => true;
            public Uri Url { get; }
        }
    }
}

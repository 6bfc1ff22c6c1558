// Stand-in for Xamarin.Essentials, Plugin.FirebasePushNotification, Plugin.GoogleAnalytics and
// Plugin.DeviceOrientation: the phone's services, doing the least that lets the app run and saying what they
// did on the phone's log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(Uri uri) => TryOpenAsync(uri.ToString());

        /// <summary>Opens the address in the phone's browser.</summary>
        public static Task<bool> TryOpenAsync(string uri)
        {
            Log.Warning("browser", uri);
            // Always true here, since the address is only logged; Xamarin.Essentials gives false
            // when no app on the phone can open it.
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.FirebasePushNotification
{
    public sealed class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) => Data = data;

        public IDictionary<string, object> Data { get; }
    }

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public interface IFirebasePushNotification
    {
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        void Subscribe(string topic);
    }

    public static class CrossFirebasePushNotification
    {
        static FirebasePushNotificationManager _current;
        static int _pid = -1;

        public static bool IsSupported => true;

        /// <summary>One per app process.</summary>
        public static IFirebasePushNotification Current
        {
            get
            {
                if (_pid != Android.OS.Process.MyPid())
                {
                    _current = new FirebasePushNotificationManager();
                    _pid = Android.OS.Process.MyPid();
                }
                return _current;
            }
        }
    }

    public sealed class FirebasePushNotificationManager : IFirebasePushNotification
    {
        readonly List<string> _topics = new List<string>();

        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        /// <summary>
        /// The topic is only added to a list, duplicates included; the Firebase plugin subscribes
        /// the device to the topic on the server.
        /// </summary>
        public void Subscribe(string topic) => _topics.Add(topic);

        /// <summary>An intent that carries a tapped notification's data opens it in the app.</summary>
        public static void ProcessIntent(Activity activity, Intent intent)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0)
                return;
            var data = extras.KeySet().ToDictionary(key => key, extras.Get);
            var current = (FirebasePushNotificationManager)CrossFirebasePushNotification.Current;
            current.OnNotificationOpened?.Invoke(current, new FirebasePushNotificationResponseEventArgs(data));
        }
    }
}

namespace Plugin.GoogleAnalytics
{
    public sealed class Config
    {
        public string TrackingId { get; set; }
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public bool AnonymizeIp { get; set; }
    }

    public sealed class Tracker
    {
        /// <summary>
        /// Only logged; the analytics plugin sends a page-view hit to the tracking service.
        /// </summary>
        public void SendView(string name) => Log.Warning("analytics", "view " + name);
    }

    public sealed class GoogleAnalytics
    {
        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();

        public Config Config { get; } = new Config();
        public Tracker Tracker { get; private set; }

        public void InitTracker() => Tracker = new Tracker();
    }
}

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Portrait }

    public interface IDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);
        void UnlockOrientation();
    }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new DeviceOrientationImplementation();

        sealed class DeviceOrientationImplementation : IDeviceOrientation
        {
            public void LockOrientation(DeviceOrientations orientation) => Log.Warning("orientation", "locked " + orientation);

            public void UnlockOrientation() => Log.Warning("orientation", "unlocked");
        }
    }
}

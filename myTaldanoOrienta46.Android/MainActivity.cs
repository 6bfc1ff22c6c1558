/*
 * Starts the app on Android: the launcher activity initializes Xamarin.Forms, builds the shared
 * App with a platform initializer that registers nothing, and then passes its launch intent to the
 * Firebase push plugin.
 */
using Android.App;
using Android.OS;
using Plugin.FirebasePushNotification;
using Prism;
using Prism.Ioc;
using Xamarin.Forms.Platform.Android;

namespace myTaldanoOrienta.Droid
{
    [Activity(Label = "myTaldanoOrienta", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App(new AndroidInitializer()));
            FirebasePushNotificationManager.ProcessIntent(this, Intent);
        }
    }

    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}

/*
 * Starts the app and routes it to its first page. Prism calls RegisterTypes before OnInitialized,
 * so the data managers and pages are already registered when OnInitialized locks portrait
 * orientation, sets up push notifications and analytics, shows the loading page, asks for tracking
 * permission and then loads web view URLs. LoadUrls finishes by setting IsInitialized and
 * navigating. A notification tap stores a pending path and parameters, and that path runs at once
 * only if loading has already finished. Otherwise LoadUrls picks it up instead of going to the
 * home page.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Common;
using Prism.Navigation;

using Plugin.FirebasePushNotification;
using Plugin.GoogleAnalytics;
using Plugin.DeviceOrientation;

using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Managers;
using myTaldanoOrienta.ViewModels;
using myTaldanoOrienta.Views;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;

using Sharpnado.Shades;

namespace myTaldanoOrienta
{
    public partial class App : PrismApplication
    {
        #region DEPENDENCY_PROPERTIES
        /// <summary>
        /// Set in OnInitialized; FutureNavigation navigates through it.
        /// </summary>
        App CurrentInstance { get; set; }
        /// <summary>
        /// Stays false until LoadUrls has filled both URL dictionaries, and decides whether a
        /// notification navigates now or waits.
        /// </summary>
        bool IsInitialized { get; set; }
        /// <summary>
        /// Pending absolute path from a notification tap, cleared only after a successful
        /// navigation.
        /// </summary>
        string FutureNavigationPath { get; set; }
        INavigationParameters FutureNavigationParameters { get; set; }

        /// <summary>
        /// Filled from the server response, while DefaultWebViewUrls is filled from local data;
        /// both are replaced with empty dictionaries on each OnInitialized and are writable only
        /// inside App.
        /// </summary>
        public static IDictionary<string, string> WebViewUrls { get; private set; }
        public static IDictionary<string, string> DefaultWebViewUrls { get; private set; }
        #endregion

        #region CONSTRUCTORS_AND_DESTRUCTOR
        /// <summary>
        /// the application constructor
        /// </summary>
        public App(IPlatformInitializer initializer)
            : base(initializer)
        { }
        #endregion

        #region METHODS_OVERRIDE_PRISM
        protected override async void OnInitialized()
        {
            this.InitializeComponent();

            CurrentInstance = this;

            WebViewUrls = new Dictionary<string, string>();
            DefaultWebViewUrls = new Dictionary<string, string>();

            Initializer.Initialize(loggerDelegate: null);
            CrossDeviceOrientation.Current?.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);

            InitFirebase();
            InitAnalytics();

            // The loading page stays visible while tracking permission and URL loading complete;
            // LoadUrls then navigates away from it.
            await NavigationService?.NavigateAsync("NavigationPage/LoadingPage");
            await (DependencyService.Get<INativeTrackingRequest>()?.RequestTrackingPermissionAsync());
            await LoadUrls();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered as singletons, so each Resolve from this container returns the same
            // manager instance.
            containerRegistry.RegisterSingleton<ILocalDataManager, LocalDataManager>();
            containerRegistry.RegisterSingleton<IServerDataManager, ServerDataManager>();

            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoadingPage, LoadingPageViewModel>();
            containerRegistry.RegisterForNavigation<MenuPage, MenuPageViewModel>();
            containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
            containerRegistry.RegisterForNavigation<NewsPage, NewsPageViewModel>();
            containerRegistry.RegisterForNavigation<DetailedNewsPage, DetailedNewsPageViewModel>();
            containerRegistry.RegisterForNavigation<StudiesPage, StudiesPageViewModel>();
            containerRegistry.RegisterForNavigation<WebViewPage, WebViewPageViewModel>();
        }
        #endregion

        #region PRIVATE_METHODS
        private async Task LoadUrls()
        {
            var localDataManager = Container.Resolve<ILocalDataManager>();
            var serverDataManager = Container.Resolve<IServerDataManager>();

            // The indexer assignments below replace any existing key instead of throwing on
            // duplicates, as Add would.
            var defaultUrls = await localDataManager?.GetDefaultWebViewUrls();

            if (defaultUrls != null)
            {
                foreach (var url in defaultUrls)
                {
                    DefaultWebViewUrls[url.Key] = url.Value;
                }
            }

            var serverResponse = await serverDataManager?.GetWebViewUrls();

            // Server URLs are copied only from a non-null, successful response; otherwise
            // WebViewUrls stays empty and only the defaults are available.
            if (serverResponse != null && serverResponse.IsSuccessful)
            {
                var serverUrls = serverResponse.Result;

                if (serverUrls != null)
                {
                    foreach (var url in serverUrls)
                    {
                        WebViewUrls[url.Key] = url.Value;
                    }
                }
            }

            // Set before navigating, so any notification opened from here on navigates immediately
            // instead of waiting.
            IsInitialized = true;
            await FutureNavigation();
        }

        private void InitFirebase()
        {
            // On an unsupported platform there is no topic subscription and no tap handler, so
            // taps never reach NotificationOpened.
            if (CrossFirebasePushNotification.Current == null || !CrossFirebasePushNotification.IsSupported)
            {
                return;
            }

            // Subscribes to the "news" topic, then handles taps on incoming notifications.
            CrossFirebasePushNotification.Current.Subscribe("news");
            CrossFirebasePushNotification.Current.OnNotificationOpened += OnNotificationOpened;
        }

        private async void OnNotificationOpened(object source, FirebasePushNotificationResponseEventArgs e)
        {
            try
            {
                // A payload with no data, or one without a post_id key, causes no navigation.
                if (e == null || e.Data == null || e.Data.Count == 0)
                {
                    return;
                }

                if (e.Data.ContainsKey("post_id"))
                {
                    // A non-string post_id value becomes null through "as", which sends the user
                    // to the news list.
                    await NotificationOpened(e.Data["post_id"] as string);
                }
            }
            catch (Exception)
            { }
        }

        private void InitAnalytics()
        {
            if (GoogleAnalytics.Current == null || GoogleAnalytics.Current.Config == null)
            {
                return;
            }

            // The config values must be assigned before InitTracker reads them.
            GoogleAnalytics.Current.Config.TrackingId = "UA-XXXXXXXXX-X";
            GoogleAnalytics.Current.Config.AppId = "YOUR_ANALYTICS_APP_ID";
            GoogleAnalytics.Current.Config.AppName = "myTaldanoOrienta";
            GoogleAnalytics.Current.Config.AppVersion = "1.0.2";
            GoogleAnalytics.Current.Config.AnonymizeIp = true;

            GoogleAnalytics.Current.InitTracker();
        }

        private async Task FutureNavigation()
        {
            if (!string.IsNullOrWhiteSpace(FutureNavigationPath))
            {
                // Paths start with "/", so Prism resets the navigation stack. If navigation fails,
                // the path is kept for the next FutureNavigation call.
                var navResult = await CurrentInstance?.NavigationService?.NavigateAsync(FutureNavigationPath, FutureNavigationParameters);

                if (navResult.Success)
                {
                    FutureNavigationPath = null;
                    FutureNavigationParameters = null;
                }
            }
            else
            {
                // With no pending notification path, the app lands on the home page inside the
                // menu.
                await CurrentInstance?.NavigationService?.NavigateAsync("/MenuPage/NavigationPage/HomePage");
            }
        }

        private async Task NotificationOpened(string id = null)
        {
            // For example, id "42" goes to DetailedNewsPage with parameter id = "42", while a null
            // or blank id goes to NewsPage.
            if (string.IsNullOrWhiteSpace(id))
            {
                FutureNavigationPath = "/MenuPage/NavigationPage/NewsPage";
            }
            else
            {
                FutureNavigationPath = "/MenuPage/NavigationPage/DetailedNewsPage";
                FutureNavigationParameters = new NavigationParameters() { { "id", id } };
            }

            // Before initialization, the path is only stored, and LoadUrls runs it when loading
            // ends.
            if (IsInitialized)
            {
                await FutureNavigation();
            }
        }
        #endregion
    }
}

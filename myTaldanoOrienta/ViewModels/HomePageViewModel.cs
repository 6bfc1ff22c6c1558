using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Resources.Translations;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the logic of the <see cref="Views.HomePage"/> page.
    /// </summary>
    public class HomePageViewModel : ViewModelBase
    {
        #region --- Public properties ---

        /// <summary>
        /// Represents the command used to navigate to a page by pressing an item of the home page menu. 
        /// </summary>
        public ICommand NavigationCommand
        {
            // Each read of this property builds a new command, so double taps are kept out by
            // IsBusy, not by the command itself.
            get
            {
                return new DelegateCommand<string>(async (path) =>
                {
                    // A second tap while a navigation is still running is dropped, and so is an
                    // empty or whitespace path.
                    if (IsBusy || string.IsNullOrWhiteSpace(path))
                        return;

                    IsBusy = true;

                    // Every page opened from the home menu gets "canGoBack" set to true.
                    var parameters = new NavigationParameters
                    {
                        { "canGoBack", true }
                    };
                    await NavigationService?.NavigateAsync(path, parameters);

                    // IsBusy is cleared only once NavigateAsync has completed.
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Represents the command used to navigate to the url of a web view page by pressing an item of the home page menu.
        /// </summary>
        public ICommand WebViewCommand
        {
            get
            {
                return new DelegateCommand<string>(async (key) =>
                {
                    // When neither URL table is loaded, the tap is ignored with no alert and
                    // IsBusy is left untouched.
                    if (IsBusy || string.IsNullOrWhiteSpace(key) || (App.WebViewUrls == null && App.DefaultWebViewUrls == null))
                        return;

                    IsBusy = true;

                    string url = null;
                    // The entry in WebViewUrls wins unless it is missing or blank; only then is
                    // DefaultWebViewUrls consulted. For example, an empty string in WebViewUrls
                    // falls back to the default entry for the same key.
                    if (App.WebViewUrls?.TryGetValue(key, out url) != true || string.IsNullOrWhiteSpace(url))
                        App.DefaultWebViewUrls?.TryGetValue(key, out url);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        await DialogService.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);
                        // This early exit skips the reset at the end, so it has to clear IsBusy
                        // itself.
                        IsBusy = false;
                        return;
                    }

                    var navigationParams = new NavigationParameters
                    {
                        { "canGoBack", true }
                    };

                    // Only the "tour_virtuale" key asks the web view page for an unlock.
                    if (key == "tour_virtuale")
                            navigationParams.Add("needsUnlock", true);

                    var nativeTracker = DependencyService.Get<INativeTrackingRequest>();
                    // appview=1 is always appended. disable_tracking=1 is added in front of it
                    // only when tracking is refused, so the stored url becomes
                    // url?disable_tracking=1&appview=1.
                    if (!await nativeTracker.RequestTrackingPermissionAsync())
                        navigationParams.Add("url", $"{url}?disable_tracking=1&appview=1");
                    else
                        navigationParams.Add("url", $"{url}?appview=1");
                    // The path is relative, so WebViewPage is pushed onto the current navigation
                    // stack.
                    await NavigationService?.NavigateAsync("WebViewPage", navigationParams);

                    IsBusy = false;
                });
            }
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="HomePageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        public HomePageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {

        }

        #endregion
    }
}

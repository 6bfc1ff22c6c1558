/*
 * Backs the side menu with three commands, each taking a string from the pressed item. The string
 * is either a page path to navigate to, or a key looked up in the app's web view URL tables. The
 * resolved URL is then opened in the in-app web view page or handed to the system launcher. All
 * three commands share IsBusy, so a tap is ignored while another command is still running.
 */
using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Resources.Translations;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the logic of the <see cref="Views.MenuPage"/> page.
    /// </summary>
    public class MenuPageViewModel : ViewModelBase
    {
        #region --- Public properties ---

        /// <summary>
        /// Represents the command used to navigate to a page by pressing an item of the menu.
        /// </summary>
        public ICommand NavigationCommand
        {
            get
            {
                // A new command object is built on every get, so the only state shared between
                // presses is IsBusy.
                return new DelegateCommand<string>(async (path) =>
                {
                    if (IsBusy || string.IsNullOrWhiteSpace(path))
                        return;

                    IsBusy = true;
                    // The path from the menu item is passed unchanged, with no navigation
                    // parameters.
                    await NavigationService?.NavigateAsync(path);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Represents the command used to navigate to the url of a web view page by pressing an item of the menu.
        /// </summary>
        public ICommand WebViewCommand
        {
            get
            {
                return new DelegateCommand<string>(async (key) =>
                {
                    if (IsBusy || string.IsNullOrWhiteSpace(key) || (App.WebViewUrls == null && App.DefaultWebViewUrls == null))
                        return;

                    IsBusy = true;

                    string url = null;
                    // The lookup prefers App.WebViewUrls and falls back to App.DefaultWebViewUrls
                    // when the key is missing there or maps to a blank value.
                    if (App.WebViewUrls?.TryGetValue(key, out url) != true || string.IsNullOrWhiteSpace(url))
                        App.DefaultWebViewUrls?.TryGetValue(key, out url);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        await DialogService?.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);
                        // IsBusy is reset here because this early return skips the reset at the
                        // end of the command.
                        IsBusy = false;
                        return;
                    }

                    var navigationParams = new NavigationParameters();
                    // Only the "tour_virtuale" entry is flagged with "needsUnlock" for the web
                    // view page.
                    if (key == "tour_virtuale")
                        navigationParams.Add("needsUnlock", true);

                    var nativeTracker = DependencyService.Get<INativeTrackingRequest>();
                    // When tracking permission is refused, the page is asked to disable tracking.
                    // Either way "appview=1" is appended, so a URL U becomes
                    // U?disable_tracking=1&appview=1 or U?appview=1.
                    if (!await nativeTracker?.RequestTrackingPermissionAsync())
                        navigationParams.Add("url", $"{url}?disable_tracking=1&appview=1");
                    else
                        navigationParams.Add("url", $"{url}?appview=1");
                    // Relative navigation to the web view page wrapped in a navigation page, with
                    // no "canGoBack" parameter.
                    await NavigationService?.NavigateAsync("NavigationPage/WebViewPage", navigationParams);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Represents the command used to open an external link by pressing an item of the menu.
        /// </summary>
        public ICommand ExternalPageCommand
        {
            get
            {
                return new DelegateCommand<string>(async (key) =>
                {
                    if (IsBusy || string.IsNullOrWhiteSpace(key) || (App.WebViewUrls == null && App.DefaultWebViewUrls == null))
                        return;

                    // Unlike the other two commands, this one resets IsBusy in finally, so the
                    // flag is cleared on every exit path.
                    try
                    {
                        IsBusy = true;

                        string url = null;
                        if (App.WebViewUrls?.TryGetValue(key, out url) != true || string.IsNullOrWhiteSpace(url))
                            App.DefaultWebViewUrls?.TryGetValue(key, out url);

                        if (string.IsNullOrWhiteSpace(url))
                        {
                            await DialogService?.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);
                            IsBusy = false;
                            return;
                        }

                        // new Uri throws for a malformed URL, which the catch turns into the same
                        // generic alert. TryOpenAsync returning false means no app could open the
                        // URI.
                        if (!await Launcher.TryOpenAsync(new Uri(url)))
                            await DialogService?.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);

                    }
                    catch (Exception)
                    {
                        await DialogService?.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        public MenuPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {

        }

        #endregion
    }
}

/*
 * Holds the URL shown by the in-app web view page and reports each new URL to Google Analytics as
 * a screen view. Initialize takes the URL from the "url" navigation parameter. Without one, it
 * shows an error and leaves the page, going back when allowed and otherwise resetting to the home
 * page.
 */
using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Resources.Translations;
using Plugin.GoogleAnalytics;
using Prism.Navigation;
using Prism.Services;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the view model of the <see cref="Views.WebViewPage"/>.
    /// </summary>
    public class WebViewPageViewModel : ViewModelBase
    {
        #region --- Public properties ---

        private string _url;
        /// <summary>
        /// The url of the current <see cref="Views.WebViewPage"/>.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                // The callback runs only when the value changes, and it stops early when there is
                // no URL or no analytics tracker.
                SetProperty(ref _url, value, () =>
                {
                    if (string.IsNullOrWhiteSpace(_url) || GoogleAnalytics.Current == null || GoogleAnalytics.Current.Tracker == null)
                        return;

                    // Cuts from one character before the first '?', dropping the query and the
                    // character before it, so "site/news/?appview=1" becomes "site/news".
                    var fixedUrl = _url.Remove(_url.IndexOf('?') - 1);
                    // The fixed site prefix is then stripped, leaving a relative path as the view
                    // name.
                    if (!string.IsNullOrWhiteSpace(fixedUrl))
                        fixedUrl = fixedUrl.Replace("https://www.campus-portal.example/", string.Empty);

                    if (!string.IsNullOrWhiteSpace(fixedUrl))
                        GoogleAnalytics.Current.Tracker.SendView(fixedUrl);
                });
            }
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        public WebViewPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        #endregion

        #region --- Overrided methods ---

        /// <summary>
        /// Initializes this instance with the specified initialization parameters.
        /// </summary>
        /// <param name="parameters">The initialization parameters.</param>
        public override async void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            if (parameters.TryGetValue("url", out string url) && !string.IsNullOrWhiteSpace(url))
                Url = url;
            else
            {
                await DialogService?.DisplayAlertAsync(AppResources.ERROR, AppResources.ERROR_GENERIC_TEXT, AppResources.OK);
                // When going back is not allowed, an absolute navigation rebuilds the stack with
                // the home page instead.
                if (CanGoBack)
                {
                    var result = await NavigationService?.GoBackAsync();
                    // CanGoBack is cleared only after the back navigation reports success.
                    if (result.Success)
                        CanGoBack = false;
                }
                else
                    await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/HomePage");
            }
        }
        #endregion
    }
}

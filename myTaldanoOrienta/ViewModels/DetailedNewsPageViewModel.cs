/*
 * Loads one news item from the server and shows it, or falls back to the news list when it cannot.
 * Initialize reads the "id" navigation parameter and fetches the item through the overridden
 * MakeRequestAsync. That method runs the request off the UI thread, offers a retry on non-HTTP
 * failures and otherwise returns to the news list. Setting News reports a screen view titled with
 * the headline to Google Analytics.
 */
using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Models;
using myTaldanoOrienta.Resources.Translations;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;
using Plugin.GoogleAnalytics;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the logic of the <see cref="Views.DetailedNewsPage"/> page.
    /// </summary>
    public class DetailedNewsPageViewModel : ViewModelBase
    {
        #region --- Private fields ---

        /// <summary>
        /// <see cref="IServerDataManager"/> interface.
        /// </summary>
        private readonly IServerDataManager _serverDataManager;

        /// <summary>
        /// The news object.
        /// </summary>
        private News _news;

        #endregion

        #region --- Public properties ---

        /// <summary>
        /// Gets or sets the news object.
        /// </summary>
        public News News
        {
            get { return _news; }
            set
            {
                // The callback runs only when SetProperty stores a different value, so reassigning
                // the same item sends no second view, and an item without a title sends none.
                SetProperty(ref _news, value, () =>
                {
                    if (_news != null && !string.IsNullOrWhiteSpace(_news.Title))
                        GoogleAnalytics.Current?.Tracker?.SendView($"News - {_news.Title}");
                });
            }
        }
        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="DetailedNewsPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="serverDataManager">The <see cref="IServerDataManager"/> interface.</param>
        public DetailedNewsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IServerDataManager serverDataManager)
            : base(navigationService, dialogService)
        {
            _serverDataManager = serverDataManager;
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

            IsLoading = true;

            if (parameters.TryGetValue("id", out string id) && !string.IsNullOrWhiteSpace(id))
                News = await MakeRequestAsync(async () => await _serverDataManager?.GetDetailedNewsAsync(id));
            else
            {
                // The leading slash makes this an absolute navigation that rebuilds the stack as
                // menu, navigation page and news list.
                await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/NewsPage");
            }

            IsLoading = false;
        }

        protected override async Task<bool> HandleException(ResponseException exception)
        {
            // Returns the user's answer to the retry prompt, true for yes. A missing connection
            // gets its own message, and any other exception gets the generic one. With no dialog
            // service the result is false, so nothing is retried.
            if (exception == ResponseException.NoInternet)
                return await (DialogService?.DisplayAlertAsync(AppResources.ERROR, $"{AppResources.ERROR_INTERNET_TEXT}\n{AppResources.TRY_AGAIN}", AppResources.YES, AppResources.NO) ?? Task.FromResult(false));
            else
                return await (DialogService?.DisplayAlertAsync(AppResources.ERROR, $"{AppResources.ERROR_GENERIC_TEXT}\n{AppResources.TRY_AGAIN}", AppResources.YES, AppResources.NO) ?? Task.FromResult(false));
        }

        protected override async Task<T> MakeRequestAsync<T>(Func<Task<ServerResponse<T>>> request)
        {
            try
            {
                // Task.Run executes the request delegate on the thread pool and unwraps its task,
                // keeping the server call off the UI thread.
                var response = await Task.Run(request);

                if (response == null)
                    return default(T);

                if (!response.IsSuccessful)
                {
                    if (response.Status == null)
                        return default(T);

                    // Only failures flagged as not coming from HTTP are offered a retry. HTTP
                    // failures go straight to the news list.
                    if (response.Status.IsFromHttp == false)
                    {
                        if (await HandleException(response.Status.Exception))
                        {
                            // Retries by calling the same delegate again, recursing as long as the
                            // user keeps answering yes, and returns whatever the last attempt
                            // yields.
                            return await MakeRequestAsync(request);
                        }
                    }

                    // After a declined retry or an HTTP failure the user is sent to the news list,
                    // and the method still returns the failed response's Result.
                    await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/NewsPage");
                }

                return response.Result;
            }
            catch(Exception)
            {
                // Any exception, including one thrown by the request itself, ends on the news list
                // with the default value of T.
                await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/NewsPage");
                return default(T);
            }
        }
        #endregion
    }
}

using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Models;
using myTaldanoOrienta.Utilities;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Windows.Input;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the logic of the <see cref="Views.NewsPage"/> page.
    /// </summary>
    public class NewsPageViewModel : ViewModelBase
    {
        #region --- Private fields ---

        /// <summary>
        /// <see cref="IServerDataManager"/> interface.
        /// </summary>
        private readonly IServerDataManager _serverDataManager;

        /// <summary>
        /// The list of all news.
        /// </summary>
        private IList<News> _news;

        #endregion

        #region --- Public properties ---

        /// <summary>
        /// Gets or sets the list of all news.
        /// </summary>
        public IList<News> News
        {
            get { return _news; }
            set { SetProperty(ref _news, value, nameof(News)); }
        }

        /// <summary>
        /// Represents the command used to navigate to the detailed news page by pressing a news.
        /// </summary>
        public ICommand DetailedNewsCommand
        {
            get
            {
                // A new command instance is built on every read of this property. The parameter is
                // the news id as a string.
                return new DelegateCommand<string>(async (id) =>
                {
                    // IsBusy blocks repeated taps from starting a second navigation while one is
                    // in progress. A null or empty id does nothing.
                    if (IsBusy || string.IsNullOrEmpty(id))
                        return;

                    IsBusy = true;
                    // The detail page receives the id and a canGoBack flag under these keys, so
                    // the key names must match what that page reads.
                    var navigationParams = new NavigationParameters
                    {
                        { "canGoBack", true },
                        { "id", id }
                    };
                    await NavigationService?.NavigateAsync("DetailedNewsPage", navigationParams);
                    IsBusy = false;
                });
            }
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="NewsPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="serverDataManager">The <see cref="IServerDataManager"/> interface.</param>
        public NewsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IServerDataManager serverDataManager)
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
            // The result may be null, so each step below checks for it.
            var news = await MakeRequestAsync(async () => await _serverDataManager?.GetNewsAsync());
            if (news != null)
            {
                foreach (var item in news)
                {
                    // Null entries are skipped, not removed, so they stay in the published list.
                    if (item == null)
                        continue;

                    // HTML is stripped in place before the list is assigned, so bound views never
                    // see the raw markup.
                    item.Title = HtmlUtilityClass.RemoveHtmlContent(item.Title);
                    item.Description = HtmlUtilityClass.RemoveHtmlContent(item.Description);
                }
            }
            // News is assigned even when the request returned null, which replaces any list shown
            // before. IsLoading stays true until this point.
            News = news;
            IsLoading = false;
        }

        #endregion
    }
}

using myTaldanoOrienta.Abstractions;
using Prism.Navigation;
using Prism.Services;

namespace myTaldanoOrienta.ViewModels
{
    /// <summary>
    /// Represents the logic of the <see cref="Views.LoadingPage"/> page.
    /// </summary>
    public class LoadingPageViewModel : ViewModelBase
    {
        #region --- Constructor ---

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="dialogService">The dialog service.</param>
        public LoadingPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {

        }

        #endregion

        #region --- Overrided methods ---

        /// <summary>
        /// Initializes this instance with the specified initialization parameters.
        /// </summary>
        /// <param name="parameters">The initialization parameters.</param>
        public override void Initialize(INavigationParameters parameters)
        {
        }

        #endregion
    }
}

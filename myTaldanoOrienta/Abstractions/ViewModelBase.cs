using System;
using System.Net;
using System.Threading.Tasks;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Resources.Translations;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

namespace myTaldanoOrienta.Abstractions
{
   /// <summary>
   /// Base class for view models that provides basic capabilities such as a navigation service
   /// and a dialog service. It implements also a base navigation behavior, lock orientation 
   /// </summary>
   public class ViewModelBase : BindableBase, IInitialize, INavigationAware, IDestructible
   {
      private bool _isUnlocked;
      private bool _canGoBack;
      private bool _isBusy;
      private bool _isLoading;
      private string _title;

      protected INavigationService NavigationService { get; }
      protected IPageDialogService DialogService { get; }
      
      /// <summary>
      /// Flag that tells the view if device orientation
      /// has to be changed as well
      /// </summary>
      public bool IsUnlocked
      {
         get => _isUnlocked;
         // The callback runs only when the value actually changes: true frees rotation, false
         // locks back to portrait.
         set => SetProperty(ref _isUnlocked, value, () =>
         {
            if (_isUnlocked)
            {
               CrossDeviceOrientation.Current?.UnlockOrientation();
            }
            else
            {
               CrossDeviceOrientation.Current?.LockOrientation(DeviceOrientations.Portrait);
            }
         });
      }

      /// <summary>
      /// Flag to indicate a view can go back
      /// </summary>
      public bool CanGoBack
      {
         get => _canGoBack;
         set => SetProperty(ref _canGoBack, value);
      }

      /// <summary>
      /// Property used to load things
      /// </summary>
      public bool IsBusy
      {
         get => _isBusy;
         set => SetProperty(ref _isBusy, value);
      }

      /// <summary>
      /// flag to indicate a loading behaviors
      /// usable to grab/show stuff in UI layer
      /// </summary>
      public bool IsLoading
      {
         get => _isLoading;
         // IsBusy follows IsLoading on every change; setting IsBusy directly leaves IsLoading as
         // it is.
         set => SetProperty(ref _isLoading, value, () => { IsBusy = _isLoading; });
      }

      /// <summary>
      /// Useful title property to set the page/navbar title
      /// </summary>
      public string Title
      {
         get => _title;
         set => SetProperty(ref _title, value);
      }
      
      public ViewModelBase(INavigationService navigationService, IPageDialogService dialogService = null)
      {
         NavigationService = navigationService;
         DialogService = dialogService;
      }

      /// <summary>
      /// Handler for http exceptions
      /// </summary>
      /// <param name="status">The http status returned</param>
      /// <returns>true||false if retry||not retry</returns>
      protected virtual async Task<bool> HandleHttpResponse(HttpStatusCode status)
      {
         // A 404 shows an OK-only alert and never retries; every other status asks Yes/No, where
         // Yes means retry.
         if (status == HttpStatusCode.NotFound)
         {
            // With no dialog service nothing is shown, and the retry answer is false.
            await (DialogService?.DisplayAlertAsync(
               AppResources.ERROR,
               AppResources.ERROR_GENERIC_TEXT,
               AppResources.OK) ?? Task.CompletedTask);
            
            return false;
         }

         return await (DialogService?.DisplayAlertAsync(
            AppResources.ERROR,
            AppResources.ERROR_GENERIC_TEXT + "\n" + AppResources.TRY_AGAIN,
            AppResources.YES, 
            AppResources.NO) ?? Task.FromResult(false));
      }

      /// <summary>
      /// Handler for exceptions but generic ones and Internet Connections 
      /// </summary>
      /// <param name="exception">The thrown exception</param>
      /// <returns>true||false if retry||not retry</returns>
      protected virtual async Task<bool> HandleException(ResponseException exception)
      {
         // NoInternet gets the connection message and any other exception gets the generic one;
         // both offer a retry.
         if (exception == ResponseException.NoInternet)
         {
            return await (DialogService?.DisplayAlertAsync(
               AppResources.ERROR,
               AppResources.ERROR_INTERNET_TEXT + "\n" + AppResources.TRY_AGAIN,
               AppResources.YES,
               AppResources.NO) ?? Task.FromResult(false));
         }
         
         return await (DialogService?.DisplayAlertAsync(
            AppResources.ERROR,
            AppResources.ERROR_GENERIC_TEXT + "\n" + AppResources.TRY_AGAIN,
            AppResources.YES,
            AppResources.NO) ?? Task.FromResult(false));
      }

      /// <summary>
      /// Perform a new request
      /// </summary>
      /// <param name="request">
      /// The request method to perform (if from a repository it would be a func such as 
      /// Repository.Method(args); )
      ///</param>
      /// <typeparam name="T">
      /// The type of the object to use.
      /// It has to be a clone of a Repository return
      ///</typeparam>
      protected virtual async Task<T> MakeRequestAsync<T>(Func<Task<ServerResponse<T>>> request)
      {
         try
         {
            // The delegate runs through Task.Run, so the request starts off the calling thread.
            var response = await Task.Run(request);
            // A null response, or a failure with no Status, returns default(T) with no dialog and
            // no navigation.
            if (response is null) { return default; }
            
            if (!response.IsSuccessful)
            {
               if (response.Status is null) { return default; }

               var retry = response.Status.IsFromHttp
                  ? await HandleHttpResponse(response.Status.HttpStatus)
                  : await HandleException(response.Status.Exception);

               if (retry == true)
               {
                  // Retry reuses the same delegate recursively, with no limit: each Yes triggers
                  // one more attempt.
                  return await MakeRequestAsync(request);
               }

               // On a declined retry, pop the page if allowed and clear CanGoBack only when the
               // pop succeeds; otherwise reset to the home stack.
               if (CanGoBack)
               {
                  var result = await NavigationService?.GoBackAsync();
                  if (result.Success)
                  {
                     CanGoBack = false;
                  }
               }
               else
               {
                  await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/HomePage");
               }
            }
            
            // Result is returned even after a failed response, so callers get whatever the failed
            // response carries.
            return response.Result;
         }
         catch (Exception)
         {
            // Any exception, including one thrown by a dialog or by navigation, gets a single OK
            // alert with no retry.
            await (DialogService?.DisplayAlertAsync(
               AppResources.ERROR,
               AppResources.ERROR_GENERIC_TEXT,
               AppResources.OK) ?? Task.CompletedTask);

            if (CanGoBack)
            {
               await NavigationService?.GoBackAsync();
            }
            else
            {
               await NavigationService?.NavigateAsync("/MenuPage/NavigationPage/HomePage");
            }

            return default;
         }
      }

      
      
      public virtual void Initialize(INavigationParameters parameters)
      {
         // Only true values are applied; a false or missing parameter keeps the current state.
         if (parameters.TryGetValue("needsUnlock", out bool reUnlock) && reUnlock)
         {
            IsUnlocked = reUnlock;
         }
         
         if (parameters.TryGetValue("canGoBack", out bool back) && back)
         {
            CanGoBack = back;
         }
      }

      public virtual void OnNavigatedTo(INavigationParameters parameters) { }

      public virtual void OnNavigatedFrom(INavigationParameters parameters)
      {
         // Leaving the page locks orientation back to portrait if it was unlocked.
         if (IsUnlocked)
         {
            IsUnlocked = !IsUnlocked;
         }
      }

      public virtual void Destroy() { }
      
   }
}

/*
 * Web view with a bindable IsLoading flag, so page bindings can track whether its content is
 * loading.
 */
using Xamarin.Forms;

namespace myTaldanoOrienta.Controls
{
   public class CustomWebView : WebView
   {
      #region Bindable Property

      /// <summary>
      /// No default value is given, so the flag starts false.
      /// </summary>
      public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
         nameof(IsLoading),
         typeof(bool),
         typeof(CustomWebView));

      #endregion


      #region Properties

      public bool IsLoading
      {
         get => (bool) GetValue(IsLoadingProperty);
         set => SetValue(IsLoadingProperty, value);
      }

      #endregion
   }
}

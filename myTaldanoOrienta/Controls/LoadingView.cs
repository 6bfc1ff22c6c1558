/*
 * Overlay that dims its whole area with a translucent grey box and shows a running spinner on top.
 */
using Xamarin.Forms;

namespace myTaldanoOrienta.Controls
{
   public class LoadingView : AbsoluteLayout
   {
      private readonly BoxView _overlay;
      private readonly ActivityIndicator _spinner;

      public LoadingView()
      {
         _overlay = new BoxView
         {
            BackgroundColor = Color.LightGray,
            Opacity = 0.4
         };

         _spinner = new ActivityIndicator
         {
            Color = Color.FromHex("#9A0723"),
            IsRunning = true
         };

         Children.Add(_overlay, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
         // Position 0.5,0.5 is proportional, which centers the spinner; width and height of -1 let
         // it take its own size.
         Children.Add(_spinner, new Rectangle(0.5, 0.5, -1, -1), AbsoluteLayoutFlags.PositionProportional);
      }
   }
}

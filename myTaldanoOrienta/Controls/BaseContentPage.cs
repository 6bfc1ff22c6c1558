/*
 * Base page that hides the navigation bar, keeps content inside the iOS safe area and sets a light
 * grey background; its tap handler opens the enclosing flyout menu.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace myTaldanoOrienta.Controls
{
   public class BaseContentPage : ContentPage
   {
      public BaseContentPage()
      {
         #pragma warning disable CS0618 // Type or member is obsolete
         NavigationPage.SetHasNavigationBar(this, false);
         #pragma warning restore CS0618 // Type or member is obsolete
         On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
         BackgroundColor = Color.FromHex("#F9F9F9");
      }

      #pragma warning disable CA1801 // Review unused parameters
      protected void MenuIcon_Tapped(object sender, EventArgs e)
      {
         // Only a page whose grandparent is a flyout page opens the menu; with any other parent
         // chain the tap does nothing.
         if (Parent?.Parent is FlyoutPage flyoutPage)
         {
            flyoutPage.IsPresented = true;
         }
      }
      #pragma warning restore CA1801 // Review unused parameters
   }
}

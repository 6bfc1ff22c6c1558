/*
 * When page content asks to open a new window, this takes the link from the last hit test and
 * hands it to the system as a view intent. The link then opens in another app instead of a new web
 * view. Any failure is reported as no window created.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using myTaldanoOrienta.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;
using WebView = Android.Webkit.WebView;

namespace myTaldanoOrienta.Droid.CustomRenderers
{
    public class CustomWebViewChromeClient : WebChromeClient
    {
        public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            try
            {
                // For a tapped link or image, the hit test's extra holds its URL.
                WebView.HitTestResult result = view?.GetHitTestResult();
                var url = result?.Extra;

                Context context = view?.Context;
                var intent = new Intent(Intent.ActionView, Uri.Parse(url));
                if (context != null)
                {
                    context.StartActivity(intent);
                }
                return base.OnCreateWindow(view, isDialog, isUserGesture, resultMsg);
            }
            catch (Exception)
            {
                // Any exception during lookup, parsing or launch tells the web view that no new
                // window was created.
                return false;
            }
        }
    }
}

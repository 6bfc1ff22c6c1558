/*
 * Registers a renderer for the shared CustomWebView control. It keeps the standard Forms web view
 * but attaches the custom page and window clients once a native view exists.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using myTaldanoOrienta.Controls;
using myTaldanoOrienta.Droid.CustomRenderers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace myTaldanoOrienta.Droid.CustomRenderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // Without a native view there is nothing to attach the clients to.
            if (Control == null) return;

            // Only CustomWebView elements get the custom clients, because the page client writes
            // the element's loading flag.
            if (e.NewElement is CustomWebView view)
            {
                Control.SetWebViewClient(new CustomWebViewClient(view));
                Control.SetWebChromeClient(new CustomWebViewChromeClient());
            }
        }
    }
}

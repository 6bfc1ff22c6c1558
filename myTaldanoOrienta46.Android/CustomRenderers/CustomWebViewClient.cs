/*
 * Mirrors page loading into the shared control's IsLoading flag and sends links the user taps to
 * the platform launcher. The flag is raised when a page starts and cleared when it finishes. Loads
 * of about:blank are skipped so they never toggle it.
 */
using Android.Graphics;
using Android.Webkit;
using myTaldanoOrienta.Controls;

namespace myTaldanoOrienta.Droid.CustomRenderers
{
    class CustomWebViewClient : WebViewClient
    {
        readonly CustomWebView _webView;

        public CustomWebViewClient(CustomWebView webView)
        {
            _webView = webView;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            if (view.Url != "about:blank")
            {
                _webView.IsLoading = true;
            }
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (view.Url != "about:blank")
            {
                _webView.IsLoading = false;
            }
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            // Only user-initiated navigations go to the launcher; script or redirect loads always
            // stay in the web view.
            if (request.HasGesture)
            {
                try
                {
                    // Blocks until the launcher answers. True stops the web view from loading the
                    // URL itself, and false falls back to default handling.
                    return Xamarin.Essentials.Launcher.TryOpenAsync(request.Url.ToString()).GetAwaiter().GetResult()
                        || base.ShouldOverrideUrlLoading(view, request);
                }
                catch (System.Exception)
                {
                    // If launching throws, the request gets default handling instead.
                    return base.ShouldOverrideUrlLoading(view, request);
                }
            }
            else
            {
                return base.ShouldOverrideUrlLoading(view, request);
            }
        }
    }
}

/*
 * Shared names, paths and URLs; the URL properties are computed on each read from an environment
 * variable, falling back to a fixed site address.
 */
namespace myTaldanoOrienta.Utilities
{
   public static class AppStrings
   {
      public const string APP_NAME = "myTaldanoOrienta";
      /// <summary>
      /// Prefix joined to a file name to form the embedded resource name that the local data
      /// manager looks up.
      /// </summary>
      public const string LOCAL_DATA_PATH = "myTaldanoOrienta.Resources.LocalData.";
      public const string DEFAULT_WEBVIEWS_URLS_JSON = "webviews_default_urls.json";
      public const string DETAILED_URL_WEBVIEW = "webview-partner.example";
      public const string NO_HEADER_FOOTER = "appview=1";
      public const string NO_COOKIES = "disable_tracking=1";
      public const string EMBED = "_embed";
      public static string BASE_WEBSITE_URL => System.Environment.GetEnvironmentVariable("BASE_WEBSITE_URL") ?? "https://www.guidance-portal.example/";
      public const string WORDPRESS_REGISTRATION_URL = "https://www.guidance-portal.example/pnfw/register/";
      public static string JSON_URL => BASE_WEBSITE_URL + "configurazione/webviews_default_urls.json";
      public static string NEWS_URL => BASE_WEBSITE_URL + "wp-json/wp/v2/posts";
   }
}

/*
 * Checks single rules directly: how posts with missing JSON parts are adapted, how HTML is
 * stripped or wrapped, how server responses are read, and where a failed request leads. The local
 * Navigation records the paths it is asked for, so a view model without a dialog service can be
 * shown to fall back to home. ViewModelRuleTests instead run on the Phone and call navigation
 * commands on the main looper to reach pages with missing parameters.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.OS;
using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Utilities;
using myTaldanoOrienta.Utilities.JsonAdapters;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;
using myTaldanoOrienta.ViewModels;
using Newtonsoft.Json;
using Prism.Navigation;
using Xunit;

namespace myTaldanoOrienta.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Each JSON lacks a different level of the post, from everything but the id down to the
        /// media sizes, and every case must give empty strings; Newtonsoft accepts the single
        /// quotes.
        /// </summary>
        [Theory]
        [InlineData("{'id':7}")]
        [InlineData("{'id':7,'title':{},'content':{},'_embedded':{}}")]
        [InlineData("{'id':7,'_embedded':{'wp:featuredmedia':[{}]}}")]
        [InlineData("{'id':7,'_embedded':{'wp:featuredmedia':[{'media_details':{}}]}}")]
        public void NewsAdapter_AdaptsAPostMissingParts_WithEmptyStrings(string json)
        {
            var news = JsonConvert.DeserializeObject<NewsAdapter>(json).GetAdaptedObject();
            // The numeric id comes out as the string "7".
            Assert.Equal(("7", "", "", "", ""), (news.Id, news.Title, news.Description, news.Thumbnail, news.MediumImage));
        }

        [Fact]
        public void HtmlUtility_RemovesTagsEntitiesAndOuterNewlines_AndMakesNoPageOfNothing()
        {
            // Tags are dropped, &amp; and &#8217; are decoded and the outer newlines trimmed;
            // whitespace alone gives an empty string, and empty content gives no page at all.
            Assert.Equal("Tom & Jerry’s", HtmlUtilityClass.RemoveHtmlContent("\n\n<p>Tom &amp; <b>Jerry</b>&#8217;s</p>\n"));
            Assert.Equal("", HtmlUtilityClass.RemoveHtmlContent(" "));
            Assert.Equal("", HtmlUtilityClass.GenerateHtmlContent("", "title", "image"));
        }

        [Fact]
        public async Task ServerResponse_ReadsJson_DefaultsOnOtherBodies_AndKeepsErrorStatus()
        {
            static Task<ServerResponse<Dictionary<string, string>>> Read(HttpStatusCode status, string body) =>
                ServerResponse<Dictionary<string, string>>.FromHttpResponseMessageAsync(
                    new HttpResponseMessage(status) { Content = new StringContent(body) });

            var json = await Read(HttpStatusCode.OK, "{\"tour\":\"https://x.example/\"}");
            Assert.True(json.IsSuccessful);
            Assert.Equal("https://x.example/", json.Result["tour"]);
            // A 200 body that is not JSON still counts as success, with a null result rather than
            // an error.
            var html = await Read(HttpStatusCode.OK, "<html></html>");
            Assert.True(html.IsSuccessful);
            Assert.Null(html.Result);
            // An error status is unsuccessful and keeps the HTTP status for the caller.
            var error = await Read(HttpStatusCode.InternalServerError, "");
            Assert.False(error.IsSuccessful);
            Assert.Equal(HttpStatusCode.InternalServerError, error.Status.HttpStatus);
        }

        /// <summary>
        /// Records every navigation name in order, with GoBackAsync logged as "back".
        /// </summary>
        sealed class Navigation : INavigationService
        {
            public readonly List<string> Paths = new List<string>();

            public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

            public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
            {
                Paths.Add(name);
                return Task.FromResult<INavigationResult>(null);
            }

            public Task<INavigationResult> GoBackAsync() => NavigateAsync("back");
        }

        /// <summary>
        /// Built with only a navigation service, so MakeRequestAsync has no dialog to show; Request
        /// passes calls straight through to it.
        /// </summary>
        sealed class NoDialogViewModel : ViewModelBase
        {
            public NoDialogViewModel(INavigationService navigationService) : base(navigationService) { }

            public Task<string> Request(System.Func<Task<ServerResponse<string>>> request) => MakeRequestAsync(request);
        }

        [Fact]
        public async Task FailedRequest_WithoutDialogService_GoesHome()
        {
            var navigation = new Navigation();
            var viewModel = new NoDialogViewModel(navigation);
            // No internet, an error status and a thrown exception each return null and navigate
            // once to the absolute home path, giving three identical entries.
            Assert.Null(await viewModel.Request(() => Task.FromResult(new ServerResponse<string>(ResponseException.NoInternet))));
            Assert.Null(await viewModel.Request(() => Task.FromResult(new ServerResponse<string>(HttpStatusCode.InternalServerError))));
            Assert.Null(await viewModel.Request(() => throw new HttpRequestException()));
            Assert.Equal(new[] { "/MenuPage/NavigationPage/HomePage", "/MenuPage/NavigationPage/HomePage", "/MenuPage/NavigationPage/HomePage" }, navigation.Paths);
        }
    }

    public class ViewModelRuleTests : PhoneTests
    {
        [Fact]
        public void WebViewPage_WithoutUrl_AlertsThenGoesBack_OrHomeWhenItCannot()
        {
            Started();
            // Runs the command on the main looper, as UI events do; WebViewPage without a URL
            // shows the unexpected-error alert, and OK leads home.
            Looper.MainLooper.Run(() => ((HomePageViewModel)Phone.ShownPage().BindingContext).NavigationCommand.Execute("WebViewPage"));
            Assert.Contains("[Errore: Si è verificato un errore imprevisto.] (OK)", Phone.Settle());
            Assert.StartsWith("== HomePage ==", Do("OK"));
            Do("tap menu_icon");
            // Opened from the menu as NavigationPage/WebViewPage, the web page is shown before the
            // alert, and OK still ends on home, the case where going back is not possible.
            Looper.MainLooper.Run(() => ((MenuPageViewModel)Phone.ShownPage().BindingContext).NavigationCommand.Execute("NavigationPage/WebViewPage"));
            Assert.StartsWith("== WebViewPage ==", Phone.Settle());
            Assert.StartsWith("== HomePage ==", Do("OK"));
        }

        [Fact]
        public void DetailedNewsPage_WithoutId_ShowsTheNewsList()
        {
            Started();
            // Without a post id, the detail page falls back to the news list.
            Looper.MainLooper.Run(() => ((HomePageViewModel)Phone.ShownPage().BindingContext).NavigationCommand.Execute("DetailedNewsPage"));
            Assert.StartsWith("== NewsPage ==", Phone.Settle());
        }
    }
}

/*
 * Each test drives the app through the inherited Phone with text commands such as "tap ..." or
 * "back" and checks the screen text that Do or Settle returns. A screen starts with a "== PageName
 * ==" header and lists lines such as web, browser, analytics and orientation. Most tests call
 * Started first so the app sits on its home page, but the push-notification test sends its
 * commands without it. Site URLs come from BASE_WEBSITE_URL, which the shared fixture points at a
 * local server, so the error test swaps that variable and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using myTaldanoOrienta.Controls;
using Xamarin.Forms;
using Xunit;

namespace myTaldanoOrienta.Tests
{
    /// <summary>One test a job, through the app started on the device stand-in against the site stand-in.</summary>
    public class JobTests : PhoneTests
    {
        /// <summary>
        /// Web line expected after tapping the orientation tile; the link and window test also
        /// reuses it to prove the page stays loaded.
        /// </summary>
        const string Orientation = "web: https://www.campus-portal.example/orientamento-dal-sito/?appview=1";

        [Fact]
        public void Start_ShowsLoadingThenHome_AndTheSiteAddressWins()
        {
            // The screen from Start is checked before Settle, so the loading page must come first
            // and the home page only after settling.
            var loading = Phone.Start();
            Assert.StartsWith("== LoadingPage ==", loading);
            Assert.Contains("Caricamento", loading);
            var home = Phone.Settle();
            Assert.StartsWith("== HomePage ==", home);
            foreach (var label in new[] { "Visita Virtuale", "Ultime news", "Studi di Ateneo", "Orientamento", "Scopri" })
                Assert.Contains(label, home);
            // The orientation tile must open the address the site supplies, which is the URL held
            // in the Orientation constant.
            Assert.Contains(Orientation, Do("tap Orientamento"));
        }

        [Fact]
        public void HomeTiles_TourUnlocksOrientationUntilBack_NewsIsPushedWithBackArrow()
        {
            Started();
            // The virtual tour page frees screen rotation, and going back must lock home to
            // portrait again.
            var tour = Do("tap Visita Virtuale");
            Assert.Contains("web: https://www.campus-portal.example/visita-virtuale/?appview=1", tour);
            Assert.Contains("orientation: unlocked", tour);
            var home = Do("back");
            Assert.StartsWith("== HomePage ==", home);
            Assert.Contains("orientation: locked Portrait", home);
            // Pushed from a home tile, the news page shows a back arrow instead of the menu icon;
            // the side menu test checks the reverse.
            var news = Do("tap Ultime news");
            Assert.StartsWith("== NewsPage ==", news);
            Assert.Contains("[back_arrow_icon]", news);
            Assert.DoesNotContain("[menu_icon]", news);
        }

        [Fact]
        public void SideMenu_OpensNewsAsDetailWithMenuIcon_AndWebsiteInTheBrowser()
        {
            Started();
            Assert.StartsWith("== Menu ==", Do("tap menu_icon"));
            var news = Do("tap Ultime news");
            Assert.StartsWith("== NewsPage ==", news);
            Assert.Contains("[menu_icon]", news);
            Assert.DoesNotContain("[back_arrow_icon]", news);
            // Do runs both commands and returns only the last screen; the trailing newline makes
            // the match fail if the browser got a longer path than the site root.
            Assert.Contains("browser: https://www.campus-portal.example/\n", Do("tap menu_icon", "tap Sito web"));
        }

        [Fact]
        public void NewsList_ShowsThePostsNewestFirst_WithoutHtml()
        {
            Started();
            var news = Do("tap Ultime news");
            // IndexOf gives -1 for a missing line, so the ordered comparison fails unless all
            // three entries exist in this order; a post without an image has no bracketed
            // thumbnail, and first > 0 holds because the page header comes before the list.
            var first = news.IndexOf("- [https://www.campus-portal.example/uploads/lezioni-150x150.jpg] | Lezioni aperte all’Ateneo | Le lezioni sono aperte & gratuite. |");
            var second = news.IndexOf("- Calendario dei test | Le date dei test di ingresso. |");
            var smallImage = news.IndexOf("- [https://www.campus-portal.example/uploads/aule-150x150.jpg] | Aule studio | Orari delle aule studio. |");
            Assert.True(first > 0 && second > first && smallImage > second, news);
        }

        [Fact]
        public void DetailedNews_ShowsThePostAsHtml_AndSendsItsView()
        {
            Started();
            var detail = Do("tap Ultime news", "tap Lezioni aperte all’Ateneo");
            Assert.StartsWith("== DetailedNewsPage ==", detail);
            // The page shows the decoded title, while the analytics view name keeps the title's
            // raw HTML entity, so both forms are asserted.
            Assert.Contains("web: Lezioni aperte all’Ateneo [https://www.campus-portal.example/uploads/lezioni-300x200.jpg] Le lezioni sono aperte & gratuite.", detail);
            Assert.Contains("analytics: view News - Lezioni aperte all&#8217;Ateneo", detail);
        }

        [Fact]
        public void Studies_FacultyTileOpensItsPage_FromTheAppsOwnList()
        {
            Started();
            Assert.StartsWith("== StudiesPage ==", Do("tap Studi di Ateneo"));
            var page = Do("tap Agrario");
            Assert.Contains("web: https://www.campus-portal.example/studia/agraria/?appview=1", page);
            Assert.Contains("analytics: view studia/agraria", page);
        }

        [Fact]
        public void WebPage_ShowsTheOverlayWhileLoading_AndSendsThePathAsView()
        {
            Started();
            var screens = new List<string>();
            // Hooks the single CustomWebView of each appearing page so a screen snapshot is taken
            // on every IsLoading change; Single throws if a page has no web view or more than one.
            Application.Current.PageAppearing += (sender, page) =>
                Descendants(page).OfType<CustomWebView>().Single().PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(CustomWebView.IsLoading))
                        screens.Add(Phone.Screen());
                };
            var loaded = Do("tap Orientamento");
            // Exactly two changes are expected: one into loading with the overlay shown, and one
            // out of it with the overlay gone.
            Assert.Equal(2, screens.Count);
            Assert.Contains("(loading)", screens[0]);
            Assert.DoesNotContain("(loading)", screens[1] + loaded);
            Assert.Contains(Orientation, loaded);
            // The view name is the URL path without slashes or query, e.g.
            // .../orientamento-dal-sito/?appview=1 gives orientamento-dal-sito, and it is looked
            // for in the snapshots taken during loading.
            Assert.Contains("analytics: view orientamento-dal-sito\n", string.Concat(screens));
        }

        [Fact]
        public void PushNotification_OpensItsPost_OrTheNewsList()
        {
            // Without Started, the notification alone must open a page: with post id 21 that post,
            // with no id the news list.
            var post = Do("notify 21");
            Assert.StartsWith("== DetailedNewsPage ==", post);
            Assert.Contains("Le lezioni sono aperte & gratuite.", post);
            Assert.StartsWith("== NewsPage ==", Do("notify"));
        }

        [Fact]
        public void Errors_NoConnectionAsksToRetry_NotFoundGoesHome()
        {
            // The fixture's value is kept so finally can restore it for later tests in the shared
            // collection.
            var original = Environment.GetEnvironmentVariable("BASE_WEBSITE_URL");
            // A second server on its own free port can be stopped by this test without stopping
            // the fixture's shared site.
            var url = SiteFixture.FreeUrl();
            var site = SiteFixture.Serve(url);
            Environment.SetEnvironmentVariable("BASE_WEBSITE_URL", url + "/");
            try
            {
                Started();
                // Stopping the server once home has loaded makes the next request fail to connect.
                site.Dispose();
                const string noConnection = "[Errore: Si è verificato un errore di connessione. Controlla che ci sia una connessione Internet e riprova. Riprova] (Sì) (No)";
                Assert.Contains(noConnection, Do("tap Ultime news"));
                // Retrying while still offline shows the same dialog again; declining goes home.
                Assert.Contains(noConnection, Do("Sì"));
                Assert.StartsWith("== HomePage ==", Do("No"));
                // A missing path on the live fixture site gives an HTTP error rather than a
                // connection error, so the one-button unexpected-error dialog appears.
                Environment.SetEnvironmentVariable("BASE_WEBSITE_URL", original + "missing/");
                Assert.Contains("[Errore: Si è verificato un errore imprevisto.] (OK)", Do("tap Ultime news"));
                Assert.StartsWith("== HomePage ==", Do("OK"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("BASE_WEBSITE_URL", original);
            }
        }

        [Fact]
        public void AndroidWebView_TappedAndNewWindowLinksOpenTheBrowser_AndThePageStays()
        {
            Started();
            Do("tap Orientamento");
            // link and window send a tapped link and a new-window request to the web view; both
            // must go to the browser while the orientation page stays shown.
            var link = Do("link https://example.org/tapped");
            Assert.Contains("browser: https://example.org/tapped", link);
            Assert.Contains(Orientation, link);
            var window = Do("window https://example.org/new");
            Assert.Contains("browser: https://example.org/new", window);
            Assert.Contains(Orientation, window);
        }

        /// <summary>
        /// Walks the logical tree depth-first with the element itself first, so the web view is
        /// found however deep it sits in the page.
        /// </summary>
        static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));
    }
}

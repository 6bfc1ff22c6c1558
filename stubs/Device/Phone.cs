// Stand-in for an Android phone: starts the app's MainLauncher activity, shows its screen as text and takes the
// user's taps, back button, alert answers, links in web pages and notifications, one typed line at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using AiForms.Effects;
using Android.App;
using Android.Content;
using Android.OS;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Device
{
    public sealed class Phone : LogListener
    {
        static readonly Assembly App = Assembly.Load("myTaldanoOrienta46.Android");
        readonly List<string> _happened = new List<string>();
        Activity _activity;
        AlertArguments _alert;

        public Phone()
        {
            Log.Listeners.Clear();
            Log.Listeners.Add(this);
            AlertArguments.Handler = alert => _alert = alert;
        }

        /// <summary>Starts the app as the launcher does: the screen at once.</summary>
        public string Start()
        {
            Launch(new Intent());
            return Screen();
        }

        void Launch(Intent intent)
        {
            _alert = null;
            _activity = Instrumentation.LaunchMainActivity(App, intent);
        }

        /// <summary>Lets the app finish its work: the screen once it has settled.</summary>
        public string Settle()
        {
            Looper.MainLooper.Loop(() => _alert != null, TimeSpan.FromSeconds(30));
            return Screen();
        }

        /// <summary>Takes one typed line and answers with the settled screen.</summary>
        public string Do(string line)
        {
            var (command, argument) = Split(line.Trim());
            if (_alert != null && new[] { _alert.Accept, _alert.Cancel }.Contains(line.Trim(), StringComparer.OrdinalIgnoreCase))
            {
                var alert = _alert;
                _alert = null;
                Looper.MainLooper.Run(() => alert.Result.TrySetResult(string.Equals(line.Trim(), alert.Accept, StringComparison.OrdinalIgnoreCase)));
            }
            else if (command == "notify")
                Launch(new Intent().PutExtra("post_id", argument));
            else if (command == "tap")
                Looper.MainLooper.Run(() => Tap(argument));
            else if (command == "back")
                Looper.MainLooper.Run(() => _activity.OnBackPressed());
            else if (command == "link" || command == "window")
                Looper.MainLooper.Run(() =>
                {
                    if (command == "link")
                        WebControl().TapLink(argument);
                    else
                        WebControl().TapNewWindowLink(argument);
                });
            else
                _happened.Add("? tap TEXT | back | link URL | window URL | notify [POST_ID] | quit");
            return Settle();
        }

        public override void Warning(string category, string message) => _happened.Add($"{category}: {message}");

        /// <summary>The page shown, its visible elements in order, the alert, and what the phone's services did since the last screen.</summary>
        public string Screen()
        {
            var page = ShownPage();
            var text = new StringBuilder($"== {page?.Title ?? page?.GetType().Name} ==\n");
            foreach (var line in Lines(page))
                text.Append("  ").Append(line).Append('\n');
            if (_alert != null)
                text.Append($"  [{_alert.Title}: {_alert.Message.Replace('\n', ' ')}] ")
                    .Append(string.Join(" ", new[] { _alert.Accept, _alert.Cancel }.Where(b => b != null).Select(b => $"({b})"))).Append('\n');
            foreach (var happened in _happened)
                text.Append("  * ").Append(happened).Append('\n');
            _happened.Clear();
            return text.ToString();
        }

        public Page ShownPage()
        {
            var page = Xamarin.Forms.Application.Current?.MainPage;
            while (page is FlyoutPage || page is NavigationPage)
                page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : ((NavigationPage)page).CurrentPage;
            return page;
        }

        static (string, string) Split(string line)
        {
            var space = line.IndexOf(' ');
            return space < 0 ? (line.ToLowerInvariant(), "") : (line.Substring(0, space).ToLowerInvariant(), line.Substring(space + 1).Trim());
        }

        static IEnumerable<Element> Visible(Element element) =>
            element is VisualElement visual && !visual.IsVisible
                ? Enumerable.Empty<Element>()
                : new[] { element }.Concat(element.LogicalChildren.SelectMany(Visible));

        static IEnumerable<string> Lines(Element element)
        {
            if (element == null || element is VisualElement { IsVisible: false })
                yield break;
            if (element is Cell)
            {
                yield return "- " + string.Join(" | ", Visible(element).Select(Shows).Where(s => s != null));
                yield break;
            }
            if (Shows(element) is string shown)
                yield return shown;
            foreach (var line in element.LogicalChildren.SelectMany(Lines))
                yield return line;
        }

        /// <summary>What an element shows on its own: a label's text, an image's name, a web page, a spinner.</summary>
        static string Shows(Element element) => element switch
        {
            Label label => label.Text?.Replace('\n', ' '),
            CachedImage { Source: { Length: > 0 } source } => $"[{source}]",
            WebView { Source: UrlWebViewSource url } => "web: " + url.Url,
            WebView { Source: HtmlWebViewSource html } => "web: " + PlainText(html.Html),
            ActivityIndicator { IsRunning: true } => "(loading)",
            _ => null
        };

        static string PlainText(string html)
        {
            var text = Regex.Replace(html ?? "", "<(head|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<img[^>]*src=\"([^\"]*)\"[^>]*>", " [$1] ");
            text = Regex.Replace(Regex.Replace(text, "<[^>]+>", " "), "\\s+", " ");
            return WebUtility.HtmlDecode(text).Trim();
        }

        /// <summary>Taps the element showing the text: the nearest one holding it that takes taps runs.</summary>
        void Tap(string text)
        {
            var shown = Visible(ShownPage()).FirstOrDefault(e =>
                string.Equals(Shows(e)?.Trim('[', ']'), text, StringComparison.OrdinalIgnoreCase));
            for (var element = shown; element != null; element = element.Parent)
            {
                if (element.GetValue(AddCommand.CommandProperty) is ICommand command)
                {
                    if ((bool)element.GetValue(AddCommand.OnProperty))
                        command.Execute(element.GetValue(AddCommand.CommandParameterProperty));
                    return;
                }
                if ((element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped((View)element);
                    return;
                }
                if (element is Cell cell && cell.Parent is ListView list)
                {
                    list.NotifyRowTapped(cell);
                    return;
                }
            }
            _happened.Add($"nothing to tap: {text}");
        }

        Android.Webkit.WebView WebControl() =>
            Visible(ShownPage()).OfType<WebView>().Select(w => (Platform.GetRenderer(w) as WebViewRenderer)?.Control).FirstOrDefault(c => c != null)
            ?? throw new InvalidOperationException("no web page is shown");
    }
}

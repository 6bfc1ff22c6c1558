// Stand-in for the university's WordPress site: answers the requests the app makes (the posts REST API and
// the web-page address list) as WordPress does, each answer computed from the data files when asked.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace WordPress
{
    public sealed class Site : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _data;

        /// <summary>Serves at the address (http://127.0.0.1:PORT) from the data folder, by default stubs/WordPress/data.</summary>
        public Site(string url, string data = null)
        {
            _data = data ?? Path.Combine(SourceFolder(), "data");
            _listener.Prefixes.Add(url.TrimEnd('/') + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => _listener.Close();

        static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                var (status, body) = Answer(context.Request);
                var bytes = Encoding.UTF8.GetBytes(body);
                // No X-WP-Total or X-WP-TotalPages headers are sent, though WordPress adds them to
                // collection answers.
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        (int Status, string Body) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var embed = request.Url.Query.Contains("_embed");
            if (request.HttpMethod != "GET")
                return NotFound();
            if (path == "/configurazione/webviews_default_urls.json")
                return (200, File.ReadAllText(Path.Combine(_data, "webviews_default_urls.json")));
            if (path == "/wp-json/wp/v2/posts")
            {
                // A per_page outside 1 to 100 is clamped here, and one that is not a number falls
                // back to 10; WordPress answers both with a 400 rest_invalid_param error.
                var perPage = int.TryParse(request.QueryString["per_page"], out var n) ? Math.Clamp(n, 1, 100) : 10;
                var posts = Posts().OrderByDescending(p => (string)p["date"]).Take(perPage).Select(p => Post(p, embed));
                return (200, new JsonArray(posts.ToArray()).ToJsonString());
            }
            var single = Regex.Match(path, "^/wp-json/wp/v2/posts/(\\d+)$");
            if (single.Success)
            {
                var post = Posts().FirstOrDefault(p => p["id"].ToString() == single.Groups[1].Value);
                return post == null
                    ? (404, "{\"code\":\"rest_post_invalid_id\",\"message\":\"Invalid post ID.\",\"data\":{\"status\":404}}")
                    : (200, Post(post, embed).ToJsonString());
            }
            return NotFound();
        }

        static (int, string) NotFound() =>
            (404, "{\"code\":\"rest_no_route\",\"message\":\"No route was found matching the URL and request method.\",\"data\":{\"status\":404}}");

        JsonNode[] Posts() => JsonNode.Parse(File.ReadAllText(Path.Combine(_data, "posts.json"))).AsArray().ToArray();

        /// <summary>A stored post in WordPress's shape; with _embed, its featured image's sizes where it has one.</summary>
        static JsonNode Post(JsonNode stored, bool embed)
        {
            // Only id, date, title and content are given, while a WordPress post also carries
            // fields such as slug, status, link and excerpt.
            var post = new JsonObject
            {
                ["id"] = stored["id"].GetValue<int>(),
                ["date"] = (string)stored["date"],
                ["title"] = new JsonObject { ["rendered"] = (string)stored["title"] },
                ["content"] = new JsonObject { ["rendered"] = (string)stored["content"] }
            };
            if (!embed)
                return post;
            var embedded = new JsonObject();
            if (stored["thumbnail"] != null)
            {
                // A small upload has no medium size.
                var sizes = new JsonObject { ["thumbnail"] = new JsonObject { ["source_url"] = (string)stored["thumbnail"] } };
                if (stored["medium"] != null)
                    sizes["medium"] = new JsonObject { ["source_url"] = (string)stored["medium"] };
                embedded["wp:featuredmedia"] = new JsonArray(new JsonObject { ["media_details"] = new JsonObject { ["sizes"] = sizes } });
            }
            post["_embedded"] = embedded;
            return post;
        }
    }
}

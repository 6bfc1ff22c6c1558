/*
 * Fetches the WebView URL map and news posts through the inherited MakeRequestAsync and repackages
 * each result as the ServerResponse type callers expect. Each method issues a GET with no body. On
 * success it converts the raw result, turning news adapters into News objects. On failure it
 * carries over either the HTTP status or the exception, choosing between them by
 * Status.IsFromHttp.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using myTaldanoOrienta.Models;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Resources.Translations;
using myTaldanoOrienta.Utilities;
using myTaldanoOrienta.Utilities.JsonAdapters;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;

namespace myTaldanoOrienta.Managers
{
    /// <summary>
    /// Class that control the communication with server.
    /// </summary>
    public class ServerDataManager : ServerDataManagerBase, IServerDataManager
    {
        public async Task<ServerResponse<IDictionary<String, String>>> GetWebViewUrls()
        {
            var response = await this.MakeRequestAsync<IDictionary<String, String>>(
                method: HttpMethod.Get,
                url: AppStrings.JSON_URL,
                content: null);

            // Success keeps the dictionary as is; a failure is rebuilt from whichever of HTTP
            // status or exception the status carries, leaving Result at its default.
            return response.IsSuccessful
                ? new ServerResponse<IDictionary<String, String>>(true, response.Result)
                : response.Status.IsFromHttp
                    ? new ServerResponse<IDictionary<String, String>>(response.Status.HttpStatus)
                    : new ServerResponse<IDictionary<String, String>>(response.Status.Exception);

        }

        public async Task<ServerResponse<News>> GetDetailedNewsAsync(String id)
        {
            // The id becomes a path segment followed by the EMBED query; for example, id "42"
            // gives NEWS_URL + "/42/?" + EMBED.
            var response = await this.MakeRequestAsync<NewsAdapter>(
                method: HttpMethod.Get,
                url: AppStrings.NEWS_URL + "/" + id + "/?" + AppStrings.EMBED,
                content: null);

            // A successful response with a null result still yields a successful response, holding
            // a null News, because of the null-conditional call.
            return response.IsSuccessful
                ? new ServerResponse<News>(true, response.Result?.GetAdaptedObject())
                : response.Status.IsFromHttp
                    ? new ServerResponse<News>(response.Status.HttpStatus)
                    : new ServerResponse<News>(response.Status.Exception);
        }

        public async Task<ServerResponse<IList<News>>> GetNewsAsync()
        {
            // Asks for up to 100 posts with per_page=100; only this one page is requested.
            var response = await this.MakeRequestAsync<IList<NewsAdapter>>(
                method: HttpMethod.Get,
                url: AppStrings.NEWS_URL + "?" + AppStrings.EMBED + "&per_page=100",
                content: null);

            if (response.IsSuccessful)
            {
                var adaptedObjects = new List<News>();
                // Null entries stay as null News entries, so the output keeps the input's length
                // and order.
                foreach (var n in response.Result)
                    adaptedObjects.Add(n?.GetAdaptedObject());

                return new ServerResponse<IList<News>>(true, adaptedObjects);
            }

            return response.Status.IsFromHttp
                ? new ServerResponse<IList<News>>(response.Status.HttpStatus)
                : new ServerResponse<IList<News>>(response.Status.Exception);
        }
    }
}

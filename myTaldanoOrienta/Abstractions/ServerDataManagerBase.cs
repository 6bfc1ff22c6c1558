using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;

namespace myTaldanoOrienta.Abstractions
{
   /// <summary>
   /// Base class to manage server request and responses
   /// </summary>
   public abstract class ServerDataManagerBase
   {
      /// <summary>
      /// One client per manager instance, reused for every request this manager sends.
      /// </summary>
      private readonly HttpClient _client;

      protected ServerDataManagerBase()
      {
         _client = new HttpClient();
      }


      /// <summary>
      /// Make a request to the server informed by the url given
      /// </summary>
      /// <param name="method">The HTTP method to use on the url</param>
      /// <param name="url">The url to send the request to</param>
      /// <param name="content">The content to send to the server</param>
      /// <returns><see cref="ServerResponse"/></returns>
      protected virtual async Task<ServerResponse> MakeRequestAsync(HttpMethod method, string url, HttpContent content = null)
      {
         try
         {
            // The response is disposed once the conversion returns, so
            // FromHttpResponseMessageAsync must read everything it needs before then.
            using var response = await GetResponseAsync(method, url, content);
            return await ServerResponse.FromHttpResponseMessageAsync(response);
         }
         catch (HttpRequestException)
         {
            // Transport failures become NoInternet, so callers get a ServerResponse instead of an
            // exception.
            return new ServerResponse(ResponseException.NoInternet);
         }
         catch (Exception)
         {
            // Any other failure, including one raised while reading the body, becomes
            // GenericException.
            return new ServerResponse(ResponseException.GenericException);
         }
      }


      /// <summary>
      /// Make a request to the server informed by the url given
      /// </summary>
      /// <param name="method">The HTTP method to use on the url</param>
      /// <param name="url">The url to send the request to</param>
      /// <param name="content">The content to send to the server</param>
      /// <typeparam name="T">The type of the result of the response</typeparam>
      /// <returns>The Response typed</returns>
      protected virtual async Task<ServerResponse<T>> MakeRequestAsync<T>(HttpMethod method, string url, HttpContent content = null)
      {
         try
         {
            using var response = await GetResponseAsync(method, url, content);
            return await ServerResponse<T>.FromHttpResponseMessageAsync(response);
         }
         catch (HttpRequestException)
         {
            return new ServerResponse<T>(ResponseException.NoInternet);
         }
         catch (Exception)
         {
            return new ServerResponse<T>(ResponseException.GenericException);
         }
      }

      
      /// <summary>
      /// Get the response from the server data
      /// </summary>
      /// <param name="method">The HTTP method to use</param>
      /// <param name="url">The url to make the request to</param>
      /// <param name="content">The content to send to the request</param>
      /// <returns>The response message of the server</returns>
      protected virtual async Task<HttpResponseMessage> GetResponseAsync(HttpMethod method, string url, HttpContent content = null)
      {
         // Disposing the request message also disposes its content, so the same HttpContent cannot
         // be sent a second time.
         using var request = new HttpRequestMessage(method, url);
         if (content != null)
         {
            request.Content = content;
            // Only form content gets its Content-Type forced; any other content keeps the headers
            // it came with.
            if (content is FormUrlEncodedContent)
               request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
         }

         return await _client.SendAsync(request);
      }
   }
}

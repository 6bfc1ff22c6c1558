using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Models;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;

namespace myTaldanoOrienta.Interfaces
{
   /// <summary>
   /// This is the server-side counterpart of ILocalDataManager. GetWebViewUrls returns the same
   /// key/url dictionary as GetDefaultWebViewUrls, wrapped in a ServerResponse.
   /// </summary>
   public interface IServerDataManager
   {
      /// <summary>
      /// Retrieve the webviews' urls managed by the app from the server
      /// </summary>
      /// <returns>The composite dictionary with task id json as key and the url as value</returns>
      Task<ServerResponse<IDictionary<string, string>>> GetWebViewUrls();
      
      /// <summary>
      /// Retrieve the detailed news from the server
      /// </summary>
      /// <param name="id">the id of the news</param>
      /// <returns>The news as the result</returns>
      Task<ServerResponse<News>> GetDetailedNewsAsync(string id);
      
      /// <summary>
      /// Retrieve the list newsfeed from the server
      /// </summary>
      /// <returns>The news feed list</returns>
      Task<ServerResponse<IList<News>>> GetNewsAsync();
   }
}

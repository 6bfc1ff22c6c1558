using System.Collections.Generic;
using System.Threading.Tasks;

namespace myTaldanoOrienta.Interfaces
{
   /// <summary>
   /// Interface to manage local data of the application
   /// </summary>
   public interface ILocalDataManager
   {
      /// <summary>
      /// Loads the websites' urls managed by the app
      /// </summary>
      /// <returns>The composite dictionary with task id json as key and the url as value</returns>
      Task<IDictionary<string, string>> GetDefaultWebViewUrls();
   }
}

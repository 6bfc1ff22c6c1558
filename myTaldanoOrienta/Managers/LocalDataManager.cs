/*
 * Local-storage manager that supplies the default WebView URL map by asking the inherited
 * FromResourcesAsync helper for webviews_default_urls.json, deserialized as a string-to-string
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Interfaces;
using myTaldanoOrienta.Enumerations;



namespace myTaldanoOrienta.Managers
{
    /// <summary>
    /// Class that controls the local storage of the app.
    /// </summary>
    public class LocalDataManager : LocalDataManagerBase, ILocalDataManager
    {
        public async Task<IDictionary<String, String>> GetDefaultWebViewUrls()
        {
            return await this.FromResourcesAsync<IDictionary<string, string>>("webviews_default_urls.json");
        }
    }
}

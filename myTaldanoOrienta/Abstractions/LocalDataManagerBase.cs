using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace myTaldanoOrienta.Abstractions
{
   /// <summary>
   /// Base class for managing local data of the application
   /// </summary>
   public abstract class LocalDataManagerBase
   {
      private readonly Assembly _assembly;
      private readonly string[] _resources;

      protected LocalDataManagerBase()
      {
         _assembly = typeof(LocalDataManagerBase).Assembly;
         // Resource names are read once here, so ResourceExists checks this snapshot instead of
         // querying the assembly on every call.
         _resources = _assembly.GetManifestResourceNames();
      }
      
      /// <summary>
      /// Clones the local data values provided by a file 
      /// </summary>
      /// <typeparam name="T">The type to serialize the content</typeparam>
      /// <param name="name">The name of the file containing local data</param>
      /// <returns>The cloned value as T</returns>
      protected virtual async Task<T> FromResourcesAsync<T>(string name) 
      {
         try
         {
            if (string.IsNullOrWhiteSpace(name)) { return default; }
            // Checked before opening the stream so that an unknown name returns default instead of
            // reaching StreamReader with no stream.
            if (!ResourceExists(name)) { return default; }
            
            using var stream = _assembly.GetManifestResourceStream(Utilities.AppStrings.LOCAL_DATA_PATH + name);
            using var streamReader = new StreamReader(stream);
            {
               return JsonConvert.DeserializeObject<T>(await streamReader.ReadToEndAsync());
            }
         }
         catch (Exception)
         {
            // Any read or parse failure gives default(T), the same as a blank or unknown name, so
            // callers cannot tell these cases apart.
            return default;
         }
      }

      /// <summary>
      /// Checks if a file exists in the resources 
      /// </summary>
      /// <param name="resourceName"> the name of the resource to lookup</param>
      /// <returns>True if the resource exists, false otherwise</returns>
      protected virtual bool ResourceExists(string resourceName)
      {
         try
         {
            if (resourceName is null) { return false; }
            // Callers pass only the file name, and the LOCAL_DATA_PATH prefix is added here.
            return _resources.Contains(Utilities.AppStrings.LOCAL_DATA_PATH + resourceName);
         }
         catch (Exception)
         {
            return false;
         }  
      }
   }
}

using System.Net;
using myTaldanoOrienta.Enumerations;
using myTaldanoOrienta.Utilities.Wrappers.ServerWrappers;

namespace myTaldanoOrienta.Abstractions
{
   /// <summary>
   /// Base class that represent the response that we get from an http(ish)/interapp request
   /// </summary>
   public abstract class ServerResponseBase
   {
      /// <summary>
      /// Property to check if the response has been successful
      /// </summary>
      public bool IsSuccessful { get; }

      /// <summary>
      /// Property to get the json part of the response
      /// </summary>
      public string Json { get; }
      
      /// <summary>
      /// Property to get the status of the response
      /// </summary>
      public ResponseStatus Status { get; } 
    
      /// <summary>
      /// Only IsSuccessful and Json are set here, so Status stays null.
      /// </summary>
      protected ServerResponseBase(bool isSuccessful, string json = null)
      {
         IsSuccessful = isSuccessful;
         Json = json;
      }

      /// <summary>
      /// These two constructors set only Status, which leaves IsSuccessful false and Json null.
      /// </summary>
      protected ServerResponseBase(HttpStatusCode status) => Status = new ResponseStatus(status);

      protected ServerResponseBase(ResponseException exception) => Status = new ResponseStatus(exception);
   }
}

namespace myTaldanoOrienta.Enumerations
{
   /// <summary>
   /// Enumeration that describes the kind of exception thrown
   /// </summary>
   public enum ResponseException
   {
      /// <summary>
      /// A generic exception
      /// </summary>
      GenericException,
      /// <summary>
      /// A Networking exception; eg: no Internet connection
      /// </summary>
      NoInternet,
   }
}

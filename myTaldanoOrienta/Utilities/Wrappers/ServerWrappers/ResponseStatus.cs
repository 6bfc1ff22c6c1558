/*
 * Records why a server call ended, holding either an HTTP status code or a ResponseException,
 * depending on which constructor was used. Exactly one of IsFromHttp and IsFromException is true,
 * and the other value keeps its default.
 */
using System;
using System.Net;

using myTaldanoOrienta.Enumerations;

namespace myTaldanoOrienta.Utilities.Wrappers.ServerWrappers
{
    public class ResponseStatus
    {
        public Boolean IsFromHttp { get; }

        public Boolean IsFromException { get; }

        public HttpStatusCode HttpStatus { get; }

        public ResponseException Exception { get; }

        public ResponseStatus(HttpStatusCode status)
        {
            this.IsFromHttp = true;
            this.HttpStatus = status;
        }

        public ResponseStatus(ResponseException exception)
        {
            this.IsFromException = true;
            this.Exception = exception;
        }
    }
}

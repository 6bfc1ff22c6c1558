/*
 * Wraps the outcome of an HTTP call as a success flag with optional JSON text, an HTTP status, or
 * a ResponseException, each passed to ServerResponseBase. The non-generic form keeps only what the
 * base takes. The generic form also holds a typed Result, either given directly or deserialized
 * from the JSON with Newtonsoft. Each form's FromHttpResponseMessageAsync turns an
 * HttpResponseMessage into the matching wrapper.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using myTaldanoOrienta.Abstractions;
using myTaldanoOrienta.Enumerations;

namespace myTaldanoOrienta.Utilities.Wrappers.ServerWrappers
{
    public class ServerResponse : ServerResponseBase
    {
        public ServerResponse(Boolean isSuccessful, String json = null) 
            : base(isSuccessful, json)
        { }

        public ServerResponse(System.Net.HttpStatusCode status)
            : base(status)
        { }

        public ServerResponse(ResponseException exception)
            : base(exception)
        { }

        public static async Task<ServerResponse> FromHttpResponseMessageAsync(HttpResponseMessage responseMessage)
        {
            try
            {
                // A non-success status code becomes a status-only response, and the body is not
                // read.
                if (!responseMessage.IsSuccessStatusCode)
                    return new ServerResponse(responseMessage.StatusCode);

                return new ServerResponse(true,
                    responseMessage.Content != null
                        ? await responseMessage.Content.ReadAsStringAsync()
                        : null);
            }
            catch (Exception)
            {
                // A null message makes the first property access throw and ends here as a generic
                // exception; otherwise a failed body read still reports success, just without
                // JSON.
                if (responseMessage == null)
                    return new ServerResponse(ResponseException.GenericException);

                return responseMessage.IsSuccessStatusCode
                    ? new ServerResponse(true)
                    : new ServerResponse(responseMessage.StatusCode);
            }
        }
    }

    public class ServerResponse<T> : ServerResponseBase
    {
        readonly T _result;
        public T Result => this._result;

        /// <summary>
        /// Used when the caller already has a typed result, so no JSON is passed to the base.
        /// </summary>
        public ServerResponse(Boolean isSuccessful, T result) 
            : base(isSuccessful, null)
        {
            this._result = result;
        }

        public ServerResponse(Boolean isSuccessful, String json) 
            : base(isSuccessful, json)
        {
            try
            {
                // Null or malformed json leaves Result at default(T), for example null for
                // reference types, while the success flag stays as given.
                this._result = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                this._result = default(T);
            }
        }

        public ServerResponse(System.Net.HttpStatusCode status)
            : base(status)
        {
            this._result = default(T);
        }

        public ServerResponse(ResponseException exception)
            : base(exception)
        {
            this._result = default(T);
        }

        public static async Task<ServerResponse<T>> FromHttpResponseMessageAsync(HttpResponseMessage responseMessage)
        {
            try
            {
                if (!responseMessage.IsSuccessStatusCode)
                    return new ServerResponse<T>(responseMessage.StatusCode);

                return new ServerResponse<T>(true,
                    responseMessage.Content != null 
                        ? await responseMessage.Content.ReadAsStringAsync()
                        : null);
            }
            catch (Exception)
            {
                // Unlike the non-generic version, any exception here, including a failed body
                // read, becomes a generic exception response.
                return new ServerResponse<T>(ResponseException.GenericException);
            }
        }
    }
}

/*
 * Immutable JSON request body that serializes a token, the previous token and the operating system
 * under the keys token, prevToken and os; the previous token defaults to null.
 */
using System;
using Newtonsoft.Json;

namespace myTaldanoOrienta.Utilities
{
    public class WordPressAPIBody
    {
        [JsonProperty("token")]
        public String Token { get; }

        [JsonProperty("prevToken")]
        public String OldToken { get; }

        [JsonProperty("os")]
        public string OperatingSystem { get; }

        public WordPressAPIBody(String token, String operatingSystem, String oldToken = null)
        {
            this.Token = token;
            this.OperatingSystem = operatingSystem;
            this.OldToken = oldToken;
        }
    }
}

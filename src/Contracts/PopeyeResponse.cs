/*
 * General service response with request id, message, log URI and URI, read from snake_case keys.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class PopeyeResponse
    {
        [JsonProperty(PropertyName = "request_id")]
        public String RequestId { get; set; }
        [JsonProperty(PropertyName = "message")]
        public String Message { get; set; }
        [JsonProperty(PropertyName = "log_uri")]
        public string LogUri { get; set; }
        [JsonProperty(PropertyName = "uri")]
        public string Uri { get; set; }
        /// <summary>
        /// Has no JsonProperty attribute, so it maps to the key "HttpStatus" by name.
        /// </summary>
        public HttpStatusCode HttpStatus { get; set; }
    }
}

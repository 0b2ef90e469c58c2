/*
 * Temporary upload credentials returned as plain strings: access key id, secret key, session
 * token, region, bucket, path, an expiry and an upload password.
 */
using System;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class UploadCredentialResponse
    {
        [JsonProperty(PropertyName = "accessKeyId")]
        public String AccessKeyId { get; set; }

        [JsonProperty(PropertyName = "secretAccessKey")]
        public string SecretAccessKey { get; set; }

        [JsonProperty(PropertyName = "sessionToken")]
        public string SessionToken { get; set; }

        [JsonProperty(PropertyName = "region")]
        public string Region { get; set; }

        [JsonProperty(PropertyName = "bucket")]
        public string Bucket { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        /// <summary>
        /// Expires stays a string, so any date comparison must parse it first.
        /// </summary>
        [JsonProperty(PropertyName = "expires")]
        public string Expires { get; set; }

        [JsonProperty(PropertyName = "uploadPassword")]
        public string UploadPassword { get; set; }
    }
}

/*
 * Response holding an online bill payment link (Url with its Label) plus a message title and
 * content, read from snake_case keys.
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class PayBillOnlineDataResponse
    {
        [JsonProperty(PropertyName="label")]
        public string Label { get; set; }

        [JsonProperty(PropertyName="url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName="message_title")]
        public string MessageTitle { get; set; }

        [JsonProperty(PropertyName="message_content")]
        public string MessageContent { get; set; }
    }
}

/*
 * Models a sent-email log: each RequestDetails pairs a summary of the original request
 * (recipients, subject, metadata) with per-recipient delivery destinations, view and preview URIs
 * and the time it was logged.
 */
using System;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class SentEmailsLogResponse
    {
        /// <summary>
        /// Unattributed, so it binds by property name (case-insensitively on read) rather than by a
        /// snake_case key.
        /// </summary>
        public RequestDetails[] Details { get; set; }
    }

    public class RequestDetails
    {
        [JsonProperty(PropertyName = "request")]
        public EmailDetails Request { get; set; }
        [JsonProperty(PropertyName = "destinations")]
        public Destination[] Destinations { get; set; }
        [JsonProperty(PropertyName = "uri")]
        public String ViewUri { get; set; }
        [JsonProperty(PropertyName = "preview_uri")]
        public String PreviewUri { get; set; }
        /// <summary>
        /// Non-nullable DateTime: a missing "logged_at" leaves DateTime.MinValue, while an explicit
        /// JSON null fails deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "logged_at")]
        public DateTime SentDate { get; set; }
    }

    public class EmailDetails
    {
        [JsonProperty(PropertyName = "to")]
        public PopeyeEmail[] To { get; set; }
        [JsonProperty(PropertyName = "subject")]
        public String Subject { get; set; }
        [JsonProperty(PropertyName = "meta")]
        public MessageMetaData MetaData { get; set; }
    }

    /// <summary>
    /// One delivery record per recipient; delivery status and type are kept as raw strings.
    /// </summary>
    public class Destination
    {
        [JsonProperty(PropertyName = "delivery_status")]
        public string DeliveryStatus { get; set; }
        [JsonProperty(PropertyName = "mandrill_message_id")]
        public string MessageId { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}

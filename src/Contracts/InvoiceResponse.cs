/*
 * Holds the invoice response, which exposes only the "private_presentment_url" value, and the
 * shared metadata types. MessageMetaData ties a Company to a Document and is reused by email
 * requests, invoice email messages and sent-email log entries.
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class InvoiceResponse
    {
        [JsonProperty(PropertyName = "private_presentment_url")]
        public string PrivateUrl { get; set; }
    }
    
    public class MessageMetaData
    {
        [JsonProperty(PropertyName = "company")]
        public Company Company { get; set; }

        [JsonProperty(PropertyName = "document")]
        public Document Document { get; set; }
    }

    public class Document
    {
        /// <summary>
        /// Read through DefaultStringEnumConverter, so an unrecognised documentType string becomes
        /// ResourceType's default value instead of failing deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "documentType"), JsonConverter(typeof(Lib.DefaultStringEnumConverter))]
        public ResourceType DocumentType { get; set; }

        [JsonProperty(PropertyName = "documentNumber")]
        public string DocumentNumber { get; set; }

        [JsonProperty(PropertyName = "documentUid")]
        public string DocumentUid { get; set; }
    }

    public class Company
    {
        [JsonProperty(PropertyName = "uid")]
        public string Uid { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}

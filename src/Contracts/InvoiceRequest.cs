/*
 * Top-level invoice request pairing an invoice body with attachments; the non-generic form fixes
 * metadata to Metadata, which carries only an id, not the MessageMetaData used by email requests.
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class InvoiceRequest<TMetaData, TTemplateVariables> where TTemplateVariables : class where TMetaData : class
    {
        [JsonProperty(PropertyName = "body")]
        public InvoiceRequestBody<TMetaData, TTemplateVariables> Body { get; set; }

        [JsonProperty(PropertyName = "attachments")]
        public PopeyeAttachment[] Attachments { get; set; }

    }


    public class InvoiceRequest : InvoiceRequest<Metadata, PopeyeTemplateVariables>
    {

    }
}

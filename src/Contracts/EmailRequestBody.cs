/*
 * Defines the JSON shape of an email body and its parts: sender, reply address, recipients,
 * metadata, webhook, subject, a named template with caller-typed variables, and optional custom
 * text and HTML. The generic parameters pass through from the request, so the "meta" object and
 * the template's "variables" object can be any class. Under default Newtonsoft settings every null
 * member is still written as JSON null, except Custom.
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class EmailRequestBody<TMetaData, TTemplateVariables> where TMetaData : class where TTemplateVariables : class
    {
        [JsonProperty(PropertyName = "reply_to")]
        public PopeyeEmail ReplyTo { get; set; }
        [JsonProperty(PropertyName = "from")]
        public PopeyeEmail From { get; set; }
        [JsonProperty(PropertyName = "to")]
        public PopeyeEmail[] To { get; set; }
        [JsonProperty(PropertyName = "cc")]
        public PopeyeEmail[] CC { get; set; }
        [JsonProperty(PropertyName = "meta")]
        public TMetaData MetaData { get; set; }
        [JsonProperty(PropertyName = "webhook")]
        public PopeyeWebhook WebHook { get; set; }
        [JsonProperty(PropertyName = "subject")]
        public string Subject { get; set; }
        [JsonProperty(PropertyName = "template")]
        public PopeyeTemplate<TTemplateVariables> Template { get; set; }
        /// <summary>
        /// DefaultValueHandling.Ignore drops the "custom" key entirely when Custom is null, so a
        /// template-only body carries no custom object.
        /// </summary>
        [JsonProperty(PropertyName = "custom", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public PopeyeCustom Custom { get; set; }
    }

    public class PopeyeCustom
    {
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
        [JsonProperty(PropertyName = "html")]
        public string Html { get; set; }
    }

    /// <summary>
    /// Name selects the template, and Variables is written as a nested object under "variables"
    /// whose keys come from that class's own properties.
    /// </summary>
    public class PopeyeTemplate<TTemplateVariables> where TTemplateVariables : class
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "variables")]
        public TTemplateVariables Variables { get; set; }
    }

    /// <summary>
    /// Default variable set; each property maps to a snake_case key such as "company_name".
    /// </summary>
    public class PopeyeTemplateVariables
    {
        [JsonProperty(PropertyName = "html")]
        public string Html { get; set; }
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
        [JsonProperty(PropertyName = "company_name")]
        public string CompanyName { get; set; }

        [JsonProperty(PropertyName = "heading_colour")]
        public string HeadingColour { get; set; }
    }

    public class PopeyeEmail
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
    }

    public class PopeyeWebhook
    {
        [JsonProperty(PropertyName="url")]
        public string Url { get; set; }
        [JsonProperty(PropertyName = "headers")]
        public PopeyeWebhookHeaders Headers { get; set; }
    }

    /// <summary>
    /// Has no members, so an instance serializes as an empty object {}.
    /// </summary>
    public class PopeyeWebhookHeaders
    {
    }

    /// <summary>
    /// Attachment entry whose fields are written exactly as given under "filename", "body", "mime",
    /// "s3_key" and "upload_password".
    /// </summary>
    public class PopeyeAttachment
    {
        [JsonProperty(PropertyName="filename")]
        public string FileName { get; set; }
        [JsonProperty(PropertyName="body")]
        public string Body { get; set; }
        [JsonProperty(PropertyName="mime")]
        public string Mime { get; set; }
        [JsonProperty(PropertyName="s3_key")]
        public string S3Key { get; set; }
        [JsonProperty(PropertyName="upload_password")]
        public string UploadPassword { get; set; }

    }
}

/*
 * Top-level email send request: a body typed by caller-chosen metadata and template-variable
 * classes, plus attachments, serialized under "body" and "attachments".
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class EmailRequest<TMetaData, TTemplateVariables> where TMetaData : class where TTemplateVariables : class
    {
        [JsonProperty(PropertyName = "body")]
        public EmailRequestBody<TMetaData, TTemplateVariables> Body { get; set; }

        [JsonProperty(PropertyName = "attachments")]
        public PopeyeAttachment[] Attachments { get; set; }
    }
    /// <summary>
    /// Shorthand that fixes the metadata and template-variable types to the default ones.
    /// </summary>
    public class EmailRequest : EmailRequest<MessageMetaData, PopeyeTemplateVariables>
    {
    }
}

/*
 * Describes the JSON shape of an invoice: customer, caller-typed metadata, company, webhook
 * targets, payment options, and a list of actions that may each carry an email message. The
 * template-variable type flows from the body down through each action into its email message's
 * template. The email message's metadata, by contrast, is always MessageMetaData whatever metadata
 * type the body uses.
 */
using System;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class InvoiceRequestBody<TMetaData, TTemplateVariables> where TTemplateVariables : class where TMetaData : class
    {
        /// <summary>
        /// Written under the key "webhooks" as a single object, not an array.
        /// </summary>
        [JsonProperty(PropertyName = "webhooks")]
        public Webhook Webhook { get; set; }

        [JsonProperty(PropertyName="customer")]
        public Customer Customer { get; set; }

        [JsonProperty(PropertyName="meta")]
        public TMetaData Metadata { get; set; }

        [JsonProperty(PropertyName="company")]
        public Company Company { get; set; }

        [JsonProperty(PropertyName = "actions")]
        public Actions<TTemplateVariables>[] Actions { get; set; }

        [JsonProperty(PropertyName = "payment_options")]
        public PaymentOption[] PaymentOptions { get; set; }
    }

    public class Webhook
    {
        [JsonProperty(PropertyName = "data")]
        public WebhookData Data { get; set; }
        [JsonProperty(PropertyName="pdf")]
        public WebhookPdf Pdf { get; set; }

        /// <summary>
        /// Reuses WebhookData, so each notification entry is just a URL.
        /// </summary>
        [JsonProperty(PropertyName="notifications")]
        public WebhookData[] Notifications { get; set; }
    }

    public class WebhookPdf
    {
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName="filename")]
        public string FileName { get; set; }

        /// <summary>
        /// Being a non-nullable bool it is always serialized, as false when never set, and a
        /// missing key on read also leaves it false.
        /// </summary>
        [JsonProperty(PropertyName = "appendPaymentDetailsFooter", Required = Required.Default)]
        public bool AppendPaymentDetailsFooter { get; set; }
    }

    public class WebhookData
    {
        [JsonProperty(PropertyName = "url")]
        public String Url { get; set; }
    }

    public class Metadata
    {
        [JsonProperty(PropertyName = "id")]
        public String Id { get; set; }
    }

    /// <summary>
    /// Has no members, so each entry serializes as an empty object {}.
    /// </summary>
    public class PaymentOption
    {
        
    }

    /// <summary>
    /// One invoice action; its email message sits under the hyphenated key "email-message", unlike
    /// the snake_case keys elsewhere.
    /// </summary>
    public class Actions<TTemplateVariables> where TTemplateVariables : class
    {
        [JsonProperty(PropertyName="type")]
        public string ActionType { get; set; }

        [JsonProperty(PropertyName="invoice_attachment")]
        public string InvoiceAttachment { get; set; }

        [JsonProperty(PropertyName="email-message")]
        public EmailMessage<TTemplateVariables> EmailMessage { get; set; }

    }
    /// <summary>
    /// Same fields as an email body minus webhook and custom content; the reply address property is
    /// named Reply but keyed "reply_to".
    /// </summary>
    public class EmailMessage<TTemplateVariables> where TTemplateVariables : class
    {
        [JsonProperty(PropertyName = "meta")]
        public MessageMetaData MetaData { get; set; }
        [JsonProperty(PropertyName = "from")]
        public PopeyeEmail From { get; set; }
        [JsonProperty(PropertyName = "reply_to")]
        public PopeyeEmail Reply { get; set; }
        [JsonProperty(PropertyName = "to")]
        public PopeyeEmail[] To { get; set; }
        [JsonProperty(PropertyName = "cc")]
        public PopeyeEmail[] CC { get; set; }

        [JsonProperty(PropertyName = "subject")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "template")]
        public PopeyeTemplate<TTemplateVariables> Template { get; set; }
    }
}

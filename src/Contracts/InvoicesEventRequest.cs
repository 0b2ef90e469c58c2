/*
 * Wraps an invoices event under the "event" key, naming a company, its invoice ids and an event
 * type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class InvoicesEventRequest
    {
        [JsonProperty(PropertyName = "event")]
        public InvoicesEvent Event { get; set; }
    }

    public class InvoicesEvent
    {
        /// <summary>
        /// Getter-only: always serialized as the fixed value, and ignored on deserialization since
        /// there is no setter.
        /// </summary>
        [JsonProperty(PropertyName = "source")]
        public string Source {
            get { return "ARL"; }
        }

        [JsonProperty(PropertyName = "companyId")]
        public string CompanyId { get; set; }

        [JsonProperty(PropertyName = "invoiceIds")]
        public IEnumerable<string> InvoiceIds { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }
}

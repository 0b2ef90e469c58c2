/*
 * Customer reference carrying a single identifier, written to JSON under the key "id".
 */
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class Customer
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}

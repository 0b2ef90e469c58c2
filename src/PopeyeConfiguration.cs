/*
 * Holder of the developer key and base URL, stored as given without validation and read-only from
 * outside; the constructor takes the key before the URL.
 */
namespace VALNEVIK.Popeye.SDK
{
    public class PopeyeConfiguration : IPopeyeConfiguration
    {
        public PopeyeConfiguration(string apiDeveloperKey, string apiBaseUrl)
        {
            ApiBaseUrl = apiBaseUrl;
            ApiDeveloperKey = apiDeveloperKey;
        }

        public string ApiDeveloperKey { get; private set; }
        public string ApiBaseUrl { get; private set; }
    }
}

/*
 * Gives PopeyeClient the developer key header value and the service base URL.
 */
namespace VALNEVIK.Popeye.SDK
{
    public interface IPopeyeConfiguration
    {
        string ApiDeveloperKey { get; }

        string ApiBaseUrl { get; }
    }
}

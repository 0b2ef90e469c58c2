/*
 * Carries only an HTTP status code; it has no JSON attributes.
 */
using System.Net;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class InvoicesEventResponse
    {
        public HttpStatusCode HttpStatus { get; set; }
    }


}

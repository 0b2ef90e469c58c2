/*
 * Posts any object as a UTF-8 JSON body, serialized with JsonConvert's default settings.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VALNEVIK.Popeye.SDK.Lib
{
    public static class HttpClientExtentions
    {
        public static Task<HttpResponseMessage> PostAsJsonAsync(this HttpClient client, string url, object requestObj)
        {
            var jsonObj = JsonConvert.SerializeObject(requestObj);
            var stringContent = new StringContent(jsonObj, Encoding.UTF8, "application/json");
            // Returns the request task unawaited and does not check the response status, so
            // callers must handle both.
            return client.PostAsync(url, stringContent);
        }
    }
}

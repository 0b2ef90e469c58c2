/*
 * Talks to the remote mail and invoice service over HTTP. Every public method builds its own
 * HttpClient, sets its base URL and developer key header through SetupBaseUrlAndDevKey, and sends
 * one GET or POST to a relative path. It disposes the client and response before returning. Each
 * response passes AssertSuccessfulStatusCode before its body is read, so any non-2xx status
 * becomes a PopeyeServiceException. The configuration is the only instance state, but the send
 * methods also change process-wide ServicePointManager settings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Lib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VALNEVIK.Popeye.SDK.Services
{
    public class PopeyeClient : IPopeyeClient
    {
        /// <summary>
        /// {0} is the company id with single quotes doubled, and {1} and {2} are UTC round-trip
        /// timestamps; gt and lt make both date bounds exclusive.
        /// </summary>
        private const string EmailsSearchFilter = "email/search?$filter=company eq '{0}' and date gt '{1}' and date lt '{2}'";

        /// <summary>
        /// Read on every request rather than cached, so values current at call time are sent.
        /// </summary>
        private readonly IPopeyeConfiguration _configuration;

        public PopeyeClient(IPopeyeConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Posts the request as JSON to the relative path email; the result comes from
        /// SendRequestAsync.
        /// </summary>
        public Task<PopeyeResponse> SendEmailAsync(EmailRequest request)
        {
            return SendRequestAsync(request, "email");
        }

        public Task<PopeyeResponse> SendEmailAsync<TMetaData, TTemplateVariables>(EmailRequest<TMetaData, TTemplateVariables> request)
            where TMetaData : class
            where TTemplateVariables : class
        {
            return SendRequestAsync(request, "email");
        }

        public Task<PopeyeResponse> SendInvoiceAsync(InvoiceRequest request)
        {
            return SendRequestAsync(request, "invoice");
        }

        public Task<PopeyeResponse> SendInvoiceAsync<TMetaData, TTemplateVariables>(InvoiceRequest<TMetaData, TTemplateVariables> request)
            where TMetaData : class
            where TTemplateVariables : class
        {
            return SendRequestAsync(request, "invoice");
        }

        /// <summary>
        /// Blocking variant that waits on .Result, so transport errors from GetAsync arrive wrapped
        /// in AggregateException, while a bad status throws PopeyeServiceException directly.
        /// </summary>
        public SentEmailsLogResponse GetListOfSentEmails(string companyFileGuid, DateTime dateFrom, DateTime dateTo)
        {
            // An empty string is rejected too, yet still reported as ArgumentNullException.
            if (string.IsNullOrEmpty(companyFileGuid))
            {
                throw new ArgumentNullException(nameof(companyFileGuid));
            }

            using (var httpClient = new HttpClient())
            {
                // Doubling single quotes keeps the id inside the quoted filter literal, so a'b
                // becomes a''b. A Local-kind 10:00 in a UTC+2 zone is sent as 08:00 with a Z
                // suffix, and Unspecified kind is treated as local.
                var searchEndpoint = string.Format(EmailsSearchFilter, companyFileGuid.Replace("'", "''"),
                                                   dateFrom.ToUniversalTime().ToString("o"),
                                                   dateTo.ToUniversalTime().ToString("o"));

                SetupBaseUrlAndDevKey(httpClient);

                var response = httpClient.GetAsync(searchEndpoint).Result;
                using (response)
                {
                    // Checked before reading, so an error body is never handed to the
                    // deserialiser.
                    AssertSuccessfulStatusCode(response);

                    string serializedResponseContent = response.Content.ReadAsStringAsync().Result;
                    // The body must be a JSON array; a literal null yields Details of null rather
                    // than an empty array.
                    return new SentEmailsLogResponse()
                               {
                                   Details =
                                       JsonConvert.DeserializeObject<RequestDetails[]>
                                       (serializedResponseContent)
                               };
                }
            }
        }

        /// <summary>
        /// Because the method is async, the argument check's exception is stored in the returned
        /// task rather than thrown at call time.
        /// </summary>
        public async Task<SentEmailsLogResponse> GetListOfSentEmailsAsync(string companyFileGuid, DateTime dateFrom, DateTime dateTo)
        {
            if (string.IsNullOrEmpty(companyFileGuid))
            {
                throw new ArgumentNullException(nameof(companyFileGuid));
            }

            using (var httpClient = new HttpClient())
            {
                var searchEndpoint = string.Format(EmailsSearchFilter, companyFileGuid.Replace("'", "''"),
                                                   dateFrom.ToUniversalTime().ToString("o"),
                                                   dateTo.ToUniversalTime().ToString("o"));

                SetupBaseUrlAndDevKey(httpClient);

                var response = await httpClient.GetAsync(searchEndpoint);
                using (response)
                {
                    AssertSuccessfulStatusCode(response);
                    string serializedResponseContent = await response.Content.ReadAsStringAsync();
                    return new SentEmailsLogResponse()
                               {
                                   Details = JsonConvert.DeserializeObject<RequestDetails[]>(serializedResponseContent)
                               };
                }
            }
        }

        /// <summary>
        /// The guid is placed into the path as given, and the result is the deserialised body.
        /// </summary>
        public async Task<UploadCredentialResponse> GetUploadCredentialAsync(string companyFileGuid)
        {
            using (var httpClient = new HttpClient())
            {
                string uploadEndpoint = $"upload/{companyFileGuid}";
                SetupBaseUrlAndDevKey(httpClient);
                HttpResponseMessage response = await httpClient.GetAsync(uploadEndpoint);
                using (response)
                {
                    AssertSuccessfulStatusCode(response);
                    string serializedResponseContent = await response.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<UploadCredentialResponse>(serializedResponseContent);
                }
            }
        }

        /// <summary>
        /// All four send methods use this routine: it posts request as JSON to endpoint, then
        /// copies the real status code onto the parsed PopeyeResponse.
        /// </summary>
        private async Task<PopeyeResponse> SendRequestAsync<T>(T request, string endpoint)
            where T : class
        {
            // These ServicePointManager settings are process-wide and affect every later
            // connection in the process, not only this one; assigning Tls12 replaces any other
            // enabled protocols.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var httpClient = new HttpClient())
            {
                SetupBaseUrlAndDevKey(httpClient);

                var response = await httpClient.PostAsJsonAsync(endpoint, request);
                using (response)
                {
                    AssertSuccessfulStatusCode(response);
                    string serializedResponseContent = await response.Content.ReadAsStringAsync();

                    // HttpStatus comes from the response rather than the body, and because
                    // failures threw above, it is always a success code.
                    var popeyeResponse = JsonConvert.DeserializeObject<PopeyeResponse>(serializedResponseContent);
                    popeyeResponse.HttpStatus = response.StatusCode;

                    return popeyeResponse;
                }
            }
        }

        /// <summary>
        /// Adds a trailing slash because relative URIs replace the last base segment: with a base
        /// ending in /api, the path email resolves to /email, while /api/ resolves to /api/email.
        /// </summary>
        private void SetupBaseUrlAndDevKey(HttpClient httpClient)
        {
            var baseUri = _configuration.ApiBaseUrl;
            if (!baseUri.EndsWith("/"))
                baseUri += "/";

            httpClient.BaseAddress = new Uri(baseUri);
            httpClient.DefaultRequestHeaders.Add("x-myobapi-key", _configuration.ApiDeveloperKey);
        }

        /// <summary>
        /// Blocking GET of invoice/{guid}/{id}; both values are formatted into the path unescaped.
        /// </summary>
        public InvoiceResponse GetOnlineInvoice(string companyFileGuid, string invoiceIdentifier)
        {
            using (var httpClient = new HttpClient())
            {
                string url = string.Format("{0}/{1}/{2}", "invoice", companyFileGuid, invoiceIdentifier);

                SetupBaseUrlAndDevKey(httpClient);

                var response = httpClient.GetAsync(url).Result;

                using (response)
                {
                    AssertSuccessfulStatusCode(response);

                    string serializedResponseContent = response.Content.ReadAsStringAsync().Result;

                    return JsonConvert.DeserializeObject<InvoiceResponse>(serializedResponseContent);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as GetOnlineInvoice against
        /// invoice/{documentId}/pay-Button-url.
        /// </summary>
        public PayBillOnlineDataResponse GetPayBillOnlineData(string documentId)
        {
            using (var httpClient = new HttpClient())
            {
                string url = string.Format("{0}/{1}/{2}", "invoice", documentId, "pay-Button-url");

                SetupBaseUrlAndDevKey(httpClient);

                var response = httpClient.GetAsync(url).Result;

                using (response)
                {
                    AssertSuccessfulStatusCode(response);

                    string serializedResponseContent = response.Content.ReadAsStringAsync().Result;

                    return JsonConvert.DeserializeObject<PayBillOnlineDataResponse>(serializedResponseContent);
                }
            }
        }

        /// <summary>
        /// Wraps the arguments in an InvoicesEventRequest envelope and posts it to invoice/event;
        /// the response body is never read, and only its status is returned.
        /// </summary>
        public async Task<InvoicesEventResponse> DispatchInvoicesEvent(string companyFileGuid, IEnumerable<string> invoiceIdentifiers, string eventType)
        {
            using (var httpClient = new HttpClient())
            {
                SetupBaseUrlAndDevKey(httpClient);

                var invoicesEventRequest = new InvoicesEventRequest
                {
                    Event = new InvoicesEvent
                    {
                        CompanyId = companyFileGuid,
                        InvoiceIds = invoiceIdentifiers,
                        Type = eventType
                    }
                };

                var response = await httpClient.PostAsJsonAsync("invoice/event", invoicesEventRequest);

                using (response)
                {
                    AssertSuccessfulStatusCode(response);

                    return new InvoicesEventResponse { HttpStatus = response.StatusCode };
                }
            }
        }

        /// <summary>
        /// Any 2xx status passes; otherwise the exception keeps only the status code, and the body
        /// is discarded.
        /// </summary>
        protected void AssertSuccessfulStatusCode(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode) throw new PopeyeServiceException(response.StatusCode);
        }
    }
}

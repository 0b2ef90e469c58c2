// A stand-in for the remote email and invoice service that PopeyeClient calls, not that service itself.
// It reads and writes the JSON field names that the contracts in src/Contracts declare, keeps what it
// is sent in memory while it runs, and computes every answer from that.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace VALNEVIK.Popeye.Stubs.Service
{
    public class StandInService
    {
        private const string DeveloperKeyHeader = "x-myobapi-key";

        private static readonly Regex SearchFilter =
            new Regex("^company eq '((?:[^']|'')*)' and date gt '([^']+)' and date lt '([^']+)'$");

        private static readonly string[] ActionTypes = { "LinkOnly", "AttachAndLink", "AttachOnly" };

        private readonly object _lock = new object();
        private readonly List<LoggedEmail> _emails = new List<LoggedEmail>();
        private readonly Dictionary<(string Company, string Id), Invoice> _invoices = new Dictionary<(string, string), Invoice>();
        private readonly Dictionary<string, string> _uploadPasswords = new Dictionary<string, string>();

        /// <summary>
        /// Builds the stand-in from command-line arguments such as
        /// --urls http://127.0.0.1:5080 --DeveloperKey=key; the settings DeveloperKey, Region and Bucket
        /// may also come from the environment.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var service = new StandInService();
            string developerKey = app.Configuration["DeveloperKey"];
            string region = app.Configuration["Region"] ?? "local";
            string bucket = app.Configuration["Bucket"] ?? "uploads";

            app.Use(async (context, next) =>
            {
                string key = context.Request.Headers[DeveloperKeyHeader];
                if (string.IsNullOrEmpty(key) || key != developerKey)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next(context);
            });

            app.MapPost("email", service.SendEmailAsync);
            app.MapGet("email/search", service.SearchEmails);
            app.MapPost("invoice", service.SendInvoiceAsync);
            app.MapGet("invoice/{companyFileGuid}/{invoiceIdentifier}", service.GetInvoice);
            app.MapGet("invoice/{documentId}/pay-Button-url", service.GetPayButton);
            app.MapPost("invoice/event", service.DispatchEventAsync);
            app.MapGet("upload/{companyFileGuid}", (string companyFileGuid) => service.IssueUploadCredential(companyFileGuid, region, bucket));
            return app;
        }

        private async Task<IResult> SendEmailAsync(HttpRequest request)
        {
            var json = await JsonNode.ParseAsync(request.Body);
            var body = json?["body"];
            if (!HasRecipients(body) || !AttachmentsAllowed(json["attachments"]))
            {
                return Results.BadRequest();
            }

            string uri;
            lock (_lock)
            {
                uri = LogEmail(body, (string)body["meta"]?["company"]?["uid"], BaseAddress(request));
            }
            return Accepted(NewId(), "Email accepted", uri);
        }

        private IResult SearchEmails(HttpRequest request)
        {
            var match = SearchFilter.Match(request.Query["$filter"].ToString());
            if (!match.Success || !TryParseTime(match.Groups[2].Value, out var from) || !TryParseTime(match.Groups[3].Value, out var to))
            {
                return Results.BadRequest();
            }

            string company = match.Groups[1].Value.Replace("''", "'");
            lock (_lock)
            {
                var found = _emails.Where(e => e.Company == company && e.LoggedAt > from && e.LoggedAt < to);
                return Results.Json(new JsonArray(found.Select(e => e.Entry.DeepClone()).ToArray()));
            }
        }

        private async Task<IResult> SendInvoiceAsync(HttpRequest request)
        {
            var json = await JsonNode.ParseAsync(request.Body);
            var body = json?["body"];
            string company = (string)body?["company"]?["uid"];
            string id = (string)body?["meta"]?["id"];
            var actions = body?["actions"] as JsonArray ?? new JsonArray();
            if (string.IsNullOrEmpty(company) || string.IsNullOrEmpty(id)
                || actions.Any(a => !ActionTypes.Contains((string)a?["type"]) || (a["email-message"] != null && !HasRecipients(a["email-message"])))
                || !AttachmentsAllowed(json["attachments"]))
            {
                return Results.BadRequest();
            }

            string baseAddress = BaseAddress(request);
            var invoice = new Invoice
            {
                Id = id,
                CompanyName = (string)body["company"]["name"] ?? company,
                Link = $"{baseAddress}/invoice/view/{NewId()}",
                HasPaymentOptions = (body["payment_options"] as JsonArray)?.Count > 0
            };
            lock (_lock)
            {
                _invoices[(company, id)] = invoice;
                foreach (var message in actions.Select(a => a["email-message"]).Where(m => m != null))
                {
                    LogEmail(message, company, baseAddress);
                }
            }
            return Accepted(NewId(), "Invoice accepted", $"{baseAddress}/invoice/{company}/{id}");
        }

        private IResult GetInvoice(string companyFileGuid, string invoiceIdentifier)
        {
            lock (_lock)
            {
                return _invoices.TryGetValue((companyFileGuid, invoiceIdentifier), out var invoice)
                    ? Results.Json(new JsonObject { ["private_presentment_url"] = invoice.Link })
                    : Results.NotFound();
            }
        }

        private IResult GetPayButton(string documentId)
        {
            Invoice invoice;
            lock (_lock)
            {
                invoice = _invoices.Values.FirstOrDefault(i => i.Id == documentId && i.HasPaymentOptions);
            }
            if (invoice == null)
            {
                return Results.NotFound();
            }
            return Results.Json(new JsonObject
            {
                ["label"] = "Pay now",
                ["url"] = invoice.Link + "/pay",
                ["message_title"] = $"Invoice {invoice.Id} from {invoice.CompanyName}",
                ["message_content"] = $"{invoice.CompanyName} asks you to pay invoice {invoice.Id} online."
            });
        }

        private async Task<IResult> DispatchEventAsync(HttpRequest request)
        {
            var invoicesEvent = (await JsonNode.ParseAsync(request.Body))?["event"];
            string type = (string)invoicesEvent?["type"];
            if (string.IsNullOrEmpty(type))
            {
                return Results.BadRequest();
            }

            string company = (string)invoicesEvent["companyId"];
            var keys = (invoicesEvent["invoiceIds"] as JsonArray ?? new JsonArray()).Select(i => (company, (string)i)).ToList();
            lock (_lock)
            {
                if (!keys.All(_invoices.ContainsKey))
                {
                    return Results.NotFound();
                }
                keys.ForEach(key => _invoices[key].Events.Add(type));
            }
            return Results.StatusCode(StatusCodes.Status202Accepted);
        }

        private IResult IssueUploadCredential(string companyFileGuid, string region, string bucket)
        {
            string path = $"{companyFileGuid}/{NewId()}";
            string password = NewSecret();
            lock (_lock)
            {
                _uploadPasswords[path] = password;
            }
            return Results.Json(new JsonObject
            {
                ["accessKeyId"] = NewSecret(),
                ["secretAccessKey"] = NewSecret(),
                ["sessionToken"] = NewSecret(),
                ["region"] = region,
                ["bucket"] = bucket,
                ["path"] = path,
                ["expires"] = DateTime.UtcNow.AddMinutes(15).ToString("o"),
                ["uploadPassword"] = password
            });
        }

        /// <summary>
        /// Logs one sent email of the company, with a destination for each to and cc recipient, and
        /// returns the entry's uri. Called under the lock.
        /// </summary>
        private string LogEmail(JsonNode message, string company, string baseAddress)
        {
            string uri = $"{baseAddress}/email/{NewId()}";
            var destinations = new JsonArray();
            foreach (string type in new[] { "to", "cc" })
            {
                foreach (var recipient in message[type] as JsonArray ?? new JsonArray())
                {
                    destinations.Add(new JsonObject
                    {
                        ["type"] = type,
                        ["email"] = recipient?["email"]?.DeepClone(),
                        ["name"] = recipient?["name"]?.DeepClone(),
                        ["delivery_status"] = "sent",
                        ["mandrill_message_id"] = NewId()
                    });
                }
            }

            var loggedAt = DateTime.UtcNow;
            _emails.Add(new LoggedEmail(company, loggedAt, new JsonObject
            {
                ["request"] = new JsonObject
                {
                    ["to"] = message["to"].DeepClone(),
                    ["subject"] = message["subject"]?.DeepClone(),
                    ["meta"] = message["meta"]?.DeepClone()
                },
                ["destinations"] = destinations,
                ["uri"] = uri,
                ["preview_uri"] = uri + "/preview",
                ["logged_at"] = loggedAt.ToString("o")
            }));
            return uri;
        }

        private static bool HasRecipients(JsonNode message)
        {
            return (message?["to"] as JsonArray)?.Count > 0;
        }

        /// <summary>
        /// An attachment kept in upload storage must lie under an issued path and carry its password.
        /// </summary>
        private bool AttachmentsAllowed(JsonNode attachments)
        {
            lock (_lock)
            {
                return (attachments as JsonArray ?? new JsonArray()).All(attachment =>
                {
                    string key = (string)attachment?["s3_key"];
                    string password = (string)attachment?["upload_password"];
                    return string.IsNullOrEmpty(key) || _uploadPasswords.Any(p => key.StartsWith(p.Key + "/") && p.Value == password);
                });
            }
        }

        private static IResult Accepted(string requestId, string message, string uri)
        {
            return Results.Json(new JsonObject
            {
                ["request_id"] = requestId,
                ["message"] = message,
                ["uri"] = uri,
                ["log_uri"] = $"{uri}/log"
            }, statusCode: StatusCodes.Status202Accepted);
        }

        private static bool TryParseTime(string text, out DateTime time)
        {
            return DateTime.TryParseExact(text, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time);
        }

        private static string BaseAddress(HttpRequest request)
        {
            return $"{request.Scheme}://{request.Host}{request.PathBase}";
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static string NewSecret()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(20));
        }

        private record LoggedEmail(string Company, DateTime LoggedAt, JsonObject Entry);

        private class Invoice
        {
            public string Id { get; set; }
            public string CompanyName { get; set; }
            public string Link { get; set; }
            public bool HasPaymentOptions { get; set; }
            public List<string> Events { get; } = new List<string>();
        }
    }
}

// Sends an email and an invoice, prints the request ids and the invoice's online link, and lists the
// company's sent emails of the last hour.
// Usage: dotnet run --project example -- <service base URL> <developer key>
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Services;

// PopeyeConfiguration takes the developer key first and the base URL second, the reverse of the
// command-line order; with fewer than two arguments this line throws IndexOutOfRangeException.
var client = new PopeyeClient(new PopeyeConfiguration(args[1], args[0]));
// Both lookups at the end pass this Uid, so it ties the sent invoice and the listed emails to one
// company.
var company = new Company { Uid = "example-company", Name = "Example Ltd" };
var ann = new PopeyeEmail { Name = "Ann", Email = "ann@example.com" };

var email = await client.SendEmailAsync(new EmailRequest
{
    Body = new EmailRequestBody<MessageMetaData, PopeyeTemplateVariables>
    {
        To = new[] { ann, new PopeyeEmail { Name = "Bob", Email = "bob@example.com" } },
        Subject = "Your December statement",
        MetaData = new MessageMetaData { Company = company, Document = new Document { DocumentType = ResourceType.Statement } }
    }
});
Console.WriteLine($"Email request: {email.RequestId}");

var invoice = await client.SendInvoiceAsync(new InvoiceRequest
{
    Body = new InvoiceRequestBody<Metadata, PopeyeTemplateVariables>
    {
        Company = company,
        Metadata = new Metadata { Id = "INV-1001" },
        Actions = new[]
        {
            new Actions<PopeyeTemplateVariables>
            {
                // ActionType is a string, so the enum member is sent as its name.
                ActionType = ActionType.LinkOnly.ToString(),
                EmailMessage = new EmailMessage<PopeyeTemplateVariables> { To = new[] { ann }, Subject = "Invoice INV-1001" }
            }
        }
    }
});
Console.WriteLine($"Invoice request: {invoice.RequestId}");
// The invoice is looked up by the company Uid and the same id sent in Metadata above.
Console.WriteLine($"Online invoice: {client.GetOnlineInvoice(company.Uid, "INV-1001").PrivateUrl}");

// The window runs from one hour before now up to now, both read in UTC.
var sent = await client.GetListOfSentEmailsAsync(company.Uid, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow);
foreach (var entry in sent.Details)
{
    Console.WriteLine($"{entry.SentDate:o} {entry.Request.Subject}: {string.Join(", ", entry.Destinations.Select(d => d.Email))}");
}

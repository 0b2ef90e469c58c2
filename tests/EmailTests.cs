using System.Net;
using Newtonsoft.Json.Linq;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Lib;
using VALNEVIK.Popeye.SDK.Services;
using Xunit;

namespace VALNEVIK.Popeye.SDK.Tests
{
    /// <summary>
    /// xUnit creates one StandInServiceFixture for all tests of this class, so they share one
    /// running service and its in-memory log.
    /// </summary>
    public class EmailTests : IClassFixture<StandInServiceFixture>
    {
        private readonly StandInServiceFixture _service;

        public EmailTests(StandInServiceFixture service)
        {
            _service = service;
        }

        private static EmailRequest NewEmail(string companyUid, params string[] to)
        {
            return new EmailRequest
            {
                Body = new EmailRequestBody<MessageMetaData, PopeyeTemplateVariables>
                {
                    To = to.Select(email => new PopeyeEmail { Name = email.Split('@')[0], Email = email }).ToArray(),
                    Subject = "Invoice 42",
                    MetaData = new MessageMetaData
                    {
                        Company = new Company { Uid = companyUid },
                        Document = new Document { DocumentType = ResourceType.Invoice, DocumentNumber = "42" }
                    }
                }
            };
        }

        private static DateTime Now(int minutes)
        {
            return DateTime.UtcNow.AddMinutes(minutes);
        }

        [Fact]
        public async Task SentEmailIsListedWithItsRecipientsAndMeta()
        {
            string company = Guid.NewGuid().ToString();
            var request = NewEmail(company, "ann@example.com", "bob@example.com");
            request.Body.CC = new[] { new PopeyeEmail { Name = "cat", Email = "cat@example.com" } };

            var response = await _service.Client.SendEmailAsync(request);
            var log = _service.Client.GetListOfSentEmails(company, Now(-1), Now(1));

            Assert.Equal(SecurityProtocolType.Tls12, ServicePointManager.SecurityProtocol);
            Assert.False(string.IsNullOrEmpty(response.RequestId));
            var sent = Assert.Single(log.Details);
            Assert.Equal("Invoice 42", sent.Request.Subject);
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, sent.Request.To.Select(to => to.Email));
            Assert.Equal(new[] { "to ann@example.com ann", "to bob@example.com bob", "cc cat@example.com cat" },
                         sent.Destinations.Select(d => $"{d.Type} {d.Email} {d.Name}"));
            Assert.All(sent.Destinations, d => Assert.False(string.IsNullOrEmpty(d.MessageId)));
            Assert.Equal(company, sent.Request.MetaData.Company.Uid);
            Assert.Equal(ResourceType.Invoice, sent.Request.MetaData.Document.DocumentType);
        }

        [Fact]
        public async Task ListingKeepsToTheCompanyAndTheRange()
        {
            string company = "o'neil-" + Guid.NewGuid();
            await _service.Client.SendEmailAsync(NewEmail(company, "early@example.com"));
            // Taken after the first send, so that entry is not strictly after it and drops out;
            // the third email drops out by its other company.
            var from = DateTime.UtcNow;
            await _service.Client.SendEmailAsync(NewEmail(company, "in-range@example.com"));
            await _service.Client.SendEmailAsync(NewEmail(Guid.NewGuid().ToString(), "other@example.com"));

            var log = await _service.Client.GetListOfSentEmailsAsync(company, from, Now(1));

            Assert.Equal("in-range@example.com", Assert.Single(log.Details).Request.To.Single().Email);
        }

        [Fact]
        public async Task UnknownDocumentTypeOfOwnMetaReadsAsOthers()
        {
            string company = Guid.NewGuid().ToString();
            var request = new EmailRequest<JObject, PopeyeTemplateVariables>
            {
                Body = new EmailRequestBody<JObject, PopeyeTemplateVariables>
                {
                    To = new[] { new PopeyeEmail { Email = "ann@example.com" } },
                    MetaData = JObject.FromObject(new { company = new { uid = company }, document = new { documentType = "Timesheet" } })
                }
            };

            await _service.Client.SendEmailAsync(request);
            var log = await _service.Client.GetListOfSentEmailsAsync(company, Now(-1), Now(1));

            Assert.Equal(ResourceType.Others, Assert.Single(log.Details).Request.MetaData.Document.DocumentType);
        }

        [Fact]
        public async Task AttachmentUnderAnUploadPathNeedsItsPassword()
        {
            string company = Guid.NewGuid().ToString();
            var credential = await _service.Client.GetUploadCredentialAsync(company);
            var attachment = new PopeyeAttachment
            {
                FileName = "invoice.pdf",
                Mime = "application/pdf",
                S3Key = credential.Path + "/invoice.pdf",
                UploadPassword = credential.UploadPassword
            };
            var request = NewEmail(company, "ann@example.com");
            request.Attachments = new[] { attachment };

            await _service.Client.SendEmailAsync(request);
            // The same request is sent again with only the password changed, so the 400 comes from
            // the password check alone.
            attachment.UploadPassword = "wrong";
            var error = await Assert.ThrowsAsync<PopeyeServiceException>(() => _service.Client.SendEmailAsync(request));

            Assert.StartsWith(company + "/", credential.Path);
            Assert.Equal(HttpStatusCode.BadRequest, error.ResponseStatusCode);
        }

        [Fact]
        public async Task FailedEmailCallsRaiseTheirErrors()
        {
            var wrongKey = new PopeyeClient(new PopeyeConfiguration("wrong-key", _service.BaseUrl));
            var error = await Assert.ThrowsAsync<PopeyeServiceException>(() => wrongKey.SendEmailAsync(NewEmail("company", "ann@example.com")));
            Assert.Equal(HttpStatusCode.Unauthorized, error.ResponseStatusCode);

            // Empty and null company Uids are both rejected, by the sync and the async listing
            // calls.
            Assert.Throws<ArgumentNullException>(() => _service.Client.GetListOfSentEmails("", Now(-1), Now(1)));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _service.Client.GetListOfSentEmailsAsync(null, Now(-1), Now(1)));
        }
    }
}

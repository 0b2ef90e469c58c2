using System.Net;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Lib;
using Xunit;

namespace VALNEVIK.Popeye.SDK.Tests
{
    public class InvoiceTests : IClassFixture<StandInServiceFixture>
    {
        private readonly StandInServiceFixture _service;

        public InvoiceTests(StandInServiceFixture service)
        {
            _service = service;
        }

        private static InvoiceRequest NewInvoice(string companyUid, string id, string actionType, params PaymentOption[] paymentOptions)
        {
            return new InvoiceRequest
            {
                Body = new InvoiceRequestBody<Metadata, PopeyeTemplateVariables>
                {
                    Company = new Company { Uid = companyUid, Name = "Acme" },
                    Metadata = new Metadata { Id = id },
                    Actions = new[]
                    {
                        new Actions<PopeyeTemplateVariables>
                        {
                            ActionType = actionType,
                            EmailMessage = new EmailMessage<PopeyeTemplateVariables>
                            {
                                To = new[] { new PopeyeEmail { Email = "payer@example.com" } },
                                Subject = "Your invoice"
                            }
                        }
                    },
                    PaymentOptions = paymentOptions
                }
            };
        }

        [Fact]
        public async Task SentInvoiceHasItsLinkPayDataAndEmail()
        {
            string company = Guid.NewGuid().ToString();
            string id = "INV-" + Guid.NewGuid();
            await _service.Client.SendInvoiceAsync(NewInvoice(company, id, "AttachAndLink", new PaymentOption()));

            string link = _service.Client.GetOnlineInvoice(company, id).PrivateUrl;
            var pay = _service.Client.GetPayBillOnlineData(id);
            var log = _service.Client.GetListOfSentEmails(company, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));

            Assert.StartsWith(_service.BaseUrl, link);
            Assert.False(string.IsNullOrEmpty(pay.Label));
            Assert.StartsWith(link, pay.Url);
            Assert.Contains(id, pay.MessageTitle);
            Assert.Contains("Acme", pay.MessageContent);
            // The action's email message is logged under the invoice's company, so the listing
            // holds exactly this one entry.
            Assert.Equal("Your invoice", Assert.Single(log.Details).Request.Subject);
        }

        [Fact]
        public async Task EventOnSentInvoicesIsAccepted()
        {
            string company = Guid.NewGuid().ToString();
            await _service.Client.SendInvoiceAsync(NewInvoice(company, "INV-1", "LinkOnly"));
            await _service.Client.SendInvoiceAsync(NewInvoice(company, "INV-2", "AttachOnly"));

            var response = await _service.Client.DispatchInvoicesEvent(company, new[] { "INV-1", "INV-2" }, "viewed");

            Assert.Equal(HttpStatusCode.Accepted, response.HttpStatus);
        }

        [Fact]
        public async Task FailedInvoiceCallsRaiseTheirStatus()
        {
            string company = Guid.NewGuid().ToString();
            string id = "INV-" + Guid.NewGuid();
            var unknownAction = await Assert.ThrowsAsync<PopeyeServiceException>(() => _service.Client.SendInvoiceAsync(NewInvoice(company, id, "Fax")));
            Assert.Equal(HttpStatusCode.BadRequest, unknownAction.ResponseStatusCode);

            await _service.Client.SendInvoiceAsync(NewInvoice(company, id, "LinkOnly"));
            // The invoice now exists but has no payment options, so the pay-button lookup finds
            // nothing.
            var withoutPaymentOptions = Assert.Throws<PopeyeServiceException>(() => _service.Client.GetPayBillOnlineData(id));
            Assert.Equal(HttpStatusCode.NotFound, withoutPaymentOptions.ResponseStatusCode);
            var unknownInvoice = await Assert.ThrowsAsync<PopeyeServiceException>(
                () => _service.Client.DispatchInvoicesEvent(company, new[] { id, "INV-unknown" }, "viewed"));
            Assert.Equal(HttpStatusCode.NotFound, unknownInvoice.ResponseStatusCode);
        }
    }
}

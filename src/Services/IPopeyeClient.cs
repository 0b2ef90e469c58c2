/*
 * Declares the service client's operations: sending emails and invoices, each in a plain and a
 * generic overload whose metadata and template-variable types must be reference types, reading the
 * sent-email log, fetching upload credentials, online invoices and pay-button data, and posting
 * invoice events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALNEVIK.Popeye.SDK.Contracts;

namespace VALNEVIK.Popeye.SDK.Services
{
    public interface IPopeyeClient
    {
        Task<PopeyeResponse> SendEmailAsync(EmailRequest request);

        Task<PopeyeResponse> SendEmailAsync<TMetaData, TTemplateVariables>(EmailRequest<TMetaData, TTemplateVariables> request)
            where TMetaData : class
            where TTemplateVariables : class;

        Task<PopeyeResponse> SendInvoiceAsync(InvoiceRequest request);

        Task<PopeyeResponse> SendInvoiceAsync<TMetaData, TTemplateVariables>(InvoiceRequest<TMetaData, TTemplateVariables> request)
            where TMetaData : class
            where TTemplateVariables : class;

        /// <summary>
        /// Blocking counterpart of GetListOfSentEmailsAsync; the date pair bounds the search, and
        /// PopeyeClient rejects a null or empty companyFileGuid.
        /// </summary>
        SentEmailsLogResponse GetListOfSentEmails(string companyFileGuid, DateTime dateFrom, DateTime dateTo);

        Task<SentEmailsLogResponse> GetListOfSentEmailsAsync(string companyFileGuid, DateTime dateFrom, DateTime dateTo);

        Task<UploadCredentialResponse> GetUploadCredentialAsync(string companyFileGuid);

        InvoiceResponse GetOnlineInvoice(string companyFileGuid, string invoiceIdentifier);

        PayBillOnlineDataResponse GetPayBillOnlineData(string documentId);

        Task<InvoicesEventResponse> DispatchInvoicesEvent(string companyFileGuid, IEnumerable<string> invoiceIdentifiers, string eventType);
    }
}

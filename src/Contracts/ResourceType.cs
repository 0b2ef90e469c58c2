namespace VALNEVIK.Popeye.SDK.Contracts
{
    /// <summary>
    /// Numbers are explicit and grouped by tens. Keep existing values when adding members, since
    /// Json.NET writes enums as numbers by default.
    /// </summary>
    public enum ResourceType
    {
        Others = 0,
        
        Invoice = 10,             // Sales invoice
        SalesOrder = 20,
        SalesQuote = 21,
        Bill = 30,                // Purchase bill
        PurchaseOrder = 40,       // Purchase order
        PurchaseQuote = 41,       // Purchase quote
        Statement = 50,           // Sales statement

        RemittanceAdviceCreditRefund = 60,
        RemittanceAdviceSpendMoney = 61,
        RemittanceAdviceSupplierPayment = 62,

        PaySlip = 70,             // Employee pay slip
        SendToAccountant = 80,
        Contact = 90,             // Contact list

        Reports = 100,
        EmployeePaymentSummary = 110,
    }
}

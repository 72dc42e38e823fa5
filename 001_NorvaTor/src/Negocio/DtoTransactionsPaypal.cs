/*
 * Models a PayPal payment lookup: the payment id and state, and its transactions, each with an
 * amount and related resources that wrap a sale. It adds EstatusProceso and MensajeProceso, which
 * AdministradorFormasPagoPaypal checks before returning the object. Lowercase, underscored
 * property names mirror the response's field names.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    public class Sale
    {
        public string id { get; set; }
        public string state { get; set; }
        public Amount2 amount { get; set; }
        public string payment_mode { get; set; }
        public string parent_payment { get; set; }
        public string create_time { get; set; }
        public string update_time { get; set; }
    }

    /// <summary>
    /// Same shape as Amount; this one is used for a sale's amount, while Amount is a transaction's
    /// amount.
    /// </summary>
    public class Amount2
    {
        public string total { get; set; }
        public string currency { get; set; }
    }

    public class RelatedResource
    {
        public Sale sale { get; set; }
    }

    public class DtoTransactionsPaypal
    {
        public string id { get; set; }
        public string state { get; set; }
        /// <summary>
        /// Null unless set, because the class does not initialize the list.
        /// </summary>
        public List<Transaction> transactions { get; set; }

        public EstatusProceso EstatusProceso { get; set; }
        public string MensajeProceso { get; set; }
    }

    public class Transaction
    {
        public Amount amount { get; set; }
        public List<RelatedResource> related_resources { get; set; }
    }

    public class Amount
    {
        public string total { get; set; }
        public string currency { get; set; }
    }
}

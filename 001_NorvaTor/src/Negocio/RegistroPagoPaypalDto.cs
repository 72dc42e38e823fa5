/*
 * Carries the nonce, amount, merchant account and IDs, key pair, sandbox flag and description that
 * AdministradorFormasPagoPaypal passes both to payment registration and to the Braintree token
 * request.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    public class RegistroPagoPaypalDto
    {
        public RegistroPagoPaypalDto()
        {
        }

        [DataMember]
        public string PaymentMethodNonce
        {
            get;
            set;
        }

        /// <summary>
        /// Decimal, passed on as given; no positivity or rounding rule is enforced here.
        /// </summary>
        [DataMember]
        public decimal Amount
        {
            get;
            set;
        }

        [DataMember]
        public string MerchantAccountId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsSandbox
        {
            get;
            set;
        }

        [DataMember]
        public string MerchantId
        {
            get;
            set;
        }

        /// <summary>
        /// The public and private keys travel with each request in this object, so anyone holding
        /// it has both keys.
        /// </summary>
        [DataMember]
        public string PublicKey
        {
            get;
            set;
        }

        [DataMember]
        public string PrivateKey
        {
            get;
            set;
        }

        [DataMember]
        public string PayPalDescription
        {
            get;
            set;
        }
    }
}

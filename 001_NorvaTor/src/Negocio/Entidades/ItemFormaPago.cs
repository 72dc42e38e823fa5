using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio.Entidades
{
    /// <summary>
    /// Forma de pago que se ofrece al cliente al pagar un pedido.
    /// </summary>
    public class ItemFormaPago
    {
        /// <summary>
        /// Imagen de la forma de pago (recurso en Android).
        /// </summary>
        public int Imagen { get; set; }

        /// <summary>
        /// Imagen de la forma de pago por URL.
        /// </summary>
        public string ImagenIOS { get; set; }

        public string Nombre { get; set; }

        /// <summary>
        /// Uses TipoPago numbering. FormaPagoOrden gives the same method another value, e.g. PayPal
        /// is 2 here and 5 there.
        /// </summary>
        public TipoPago TipoFormaPago { get; set; }
    }
}


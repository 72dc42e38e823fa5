/*
 * Holds one requested product line: contact, product and size keys, requested quantity, status, a
 * price kept as a string, and two flags. Nothing here is validated or computed.
 */
namespace NorvaTor.Core
{
    public class ItemProductoBolsa
    {
        public ItemProductoBolsa()
        {
        }
        public string NombreContacto { get; set; }
        public long ClaveContacto { get; set; }
        public string ClaveProducto { get; set; }
        public short ClaveTalla { get; set; }
        public string Code { get; set; }
        public string DescripcionTalla { get; set; }
        public int CantidadSolicitada { get; set; }
        public bool YaExiste { get; set; }

        public string Estatus { get; set; }

        public string PrecioCF { get; set; }

        public bool Checked { get; set; }
    }
}

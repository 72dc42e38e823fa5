using CyvoMex.Inicio.Acceso.Contenedores;

namespace CyvoMex.Inicio.Acceso.Utilerias
{
    /// <summary>
    /// Preferencia de envio que el cliente puede elegir al pagar.
    /// </summary>
    public class MetodoEntrega
    {
        public string Nombre { get; set; }
        public FragmentSelectMetodoEntrega.TipoMetodoEntrega Tipo { get; set; }
        public string TipoEnvioId { get; set; }
    }
}

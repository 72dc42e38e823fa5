/*
 * Holds the user document, which RespaldarLogin fills under Id and Type "Usuario" from old login
 * data. ClaveUnicaCliente, NombreUdnCliente, ListaUdns and EstatusEscaleraDescuento are left unset
 * there.
 */
#pragma warning disable 1591
using NorvaTor.Core.Negocio;
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
	public class Usuario : IDocBase
	{
		public string Id { get; set; }

		public string Type { get; set; }
		public string ClaveCliente { get; set; }
		public string ClaveUnicaCliente { get; set; }
		public string UdnCliente { get; set; }
		public string NombreUdnCliente { get; set; }
		public int PaisCliente { get; set; }
		public AutenticarClienteRespuestaDto Datos { get; set; }
		public List<ClaveClientePorUDNDto> ListaUdns { get; set; }
		public bool EstatusEscaleraDescuento { get; set; }
	}
}

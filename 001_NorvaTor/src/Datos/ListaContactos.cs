/*
 * Pairs a list of ContactoDto with an Imagenes map of string keys to string values.
 */
#pragma warning disable 1591
using NorvaTor.Core.Negocio;
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
	public class ListaContactos : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public List<ContactoDto> Contacts { get; set; }
		public Dictionary<string, string> Imagenes { get; set; }
	}
}

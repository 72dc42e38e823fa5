/*
 * Holds the settings document that CBRepositorio keeps under Id "AppSettings". When it is missing
 * at startup, it is created with only Id and Type set, so firstTime starts false.
 */
using System;
#pragma warning disable 1591
//Esta clase define todas las preferencias del usuario.
namespace NorvaTor.Core.Datos
{
    public class AppSettings : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public string countryId { get; set; }
		public string stateId { get; set; }
		public bool firstTime { get; set; }
		public string zonaPrecios { get; set; }
		public string lenguaje { get; set; }
		public string ZonaCatalogos { get; set; }
	}
}

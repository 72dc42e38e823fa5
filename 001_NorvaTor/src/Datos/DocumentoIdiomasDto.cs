/*
 * Describes a languages document: each IdiomaDto has a culture string, an int id and a name. Md5
 * and TerminoIndexar satisfy IDocumentosMd5.
 */
#pragma warning disable 1591

using System.Collections.Generic;
namespace NorvaTor.Core.Datos
{
	public class DocumentoIdiomasDto : IDocBase, IDocumentosMd5
	{
		public string Id { get; set; }
		public List<IdiomaDto> Idiomas { get; set; }
		public string Type { get; set; }
		public string Md5 { get; set; }
		public bool TerminoIndexar { get; set; }
	}

	public class IdiomaDto
	{
		public string Culture { get; set; }
		public int IdIdioma { get; set; }
		public string Idioma { get; set; }
	}
}

/*
 * Describes a promotions document, a list of promotions in which titles, descriptions and image
 * names are lists whose entries each carry a nullable IdiomaId. A promotion also holds optional
 * Pais and ClaveCatalogo, a list of ClavesUDN and an EsGeneral flag.
 */
#pragma warning disable 1591

using System.Collections.Generic;

namespace NorvaTor.Core.Datos 
{
	public class ImagenPromocionDto
	{
		public int? IdiomaId { get; set; }
		public string Imagen { get; set; }
	}
	public class DocumentoPromociones : IDocBase, IDocumentosMd5 
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public string Md5 { get; set; }
		public bool TerminoIndexar { get; set; }
		public List<PromocionalDto> Promociones { get; set; }
	}

	public class PromocionalDto
	{
		public int IdPromocion { get; set; }
		public List<TituloPromocionDto> Titulo { get; set; }
		public List<DescripcionPromocionDto> Descripcion { get; set; }
		/// <summary>
		/// Being byte?, Pais holds 0 to 255 or null.
		/// </summary>
		public byte? Pais { get; set; }
		public List<string> ClavesUDN { get; set; }
		public List<ImagenPromocionDto> NombreImagen { get; set; }
		public string Codes { get; set; }
		public int? ClaveCatalogo { get; set; }
		public bool EsGeneral { get; set; }
	}

	public class TituloPromocionDto
	{
		public int? IdiomaId { get; set; }
		public string Titulo { get; set; }
	}

	public class DescripcionPromocionDto
	{
		public int? IdiomaId { get; set; }
		public string Descripcion { get; set; }
	}
}

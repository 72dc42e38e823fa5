/*
 * Describes branch and country documents that carry Md5 and TerminoIndexar through IDocumentosMd5.
 * Branches come in two parallel forms. Sucursales.Sucursal uses string arrays and lowercase id and
 * type, while DocumentoSucursalDto.SucursalDto uses List<string> with Id and Type.
 * SucursalesPorCiudad groups the latter by city. Countries likewise pair Paises with
 * EstructuraPais and DocumentoPaisesDto with PaisDto.
 */
#pragma warning disable 1591
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
	/// <summary>
	/// Grupo is a plain int tag; nothing here ties it to Ciudad or to list order.
	/// </summary>
	public class SucursalesPorCiudad 
	{
		public string Ciudad { get; set; }
		public List<DocumentoSucursalDto.SucursalDto> ListaSucursales { get; set; }
		public int Grupo { get; set; }
	}

	public class Sucursales : IDocBase, IDocumentosMd5
		{
		public string Id { get; set; }
		public string Type { get; set; }
		public string Md5 { get; set; }
		public bool TerminoIndexar { get; set; }
		public List<Sucursal> ListaSucursales { get; set; }

		/// <summary>
		/// Copying between this type and SucursalDto needs conversion: arrays versus lists, and id
		/// and type versus Id and Type differ in case.
		/// </summary>
		public class Sucursal
		{
			public string id { get; set; }
			public string type { get; set; }
			public string Ciudad { get; set; }
			public string CodigoPostal { get; set; }
			public string Colonia { get; set; }
			public string Direccion { get; set; }
			public string Estado { get; set; }
			public System.String[] Horarios { get; set; }
			public string IdSucursal { get; set; }
			/// <summary>
			/// Coordinates are kept as text, so any numeric or map use must parse them first.
			/// </summary>
			public string Latitude { get; set; }
			public string Longitude { get; set; }
			public string ModeloOperativo { get; set; }
			public string NombreSucursal { get; set; }
			public System.String[] NumerosTelefono { get; set; }
			public int Pais { get; set; }
			public System.String[] TelefonosSat { get; set; }
			public bool Encabezado { get; set; }
		}
	}

	public class DocumentoSucursalDto : IDocBase, IDocumentosMd5
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public string Md5 { get; set; }
		public bool TerminoIndexar { get; set; }
		public List<SucursalDto> ListaSucursales { get; set; }

		public class SucursalDto
		{
			public string Id { get; set; }
			public string Type { get; set; }
			public string Ciudad { get; set; }
			public string CodigoPostal { get; set; }
			public string Colonia { get; set; }
			public string Direccion { get; set; }
			public string Estado { get; set; }
			public List<string> Horarios { get; set; }
			public string IdSucursal { get; set; }
			public string Latitude { get; set; }
			public string Longitude { get; set; }
			public string ModeloOperativo { get; set; }
			public string NombreSucursal { get; set; }
			public List<string> NumerosTelefono { get; set; }
			public int Pais { get; set; }
			public List<string> TelefonosSat { get; set; }
			public bool Encabezado { get; set; }
		}
	}

	/// <summary>
	/// Has the same fields as PaisDto. Paises lists this type, and DocumentoPaisesDto lists
	/// PaisDto.
	/// </summary>
	public class EstructuraPais : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public int IdPais { get; set; }
		public string NombrePais { get; set; }
	}

	

	public class DocumentoPaisesDto : IDocBase, IDocumentosMd5
	{
		public string Id { get; set; }
		public string Md5 { get; set; }
		public string Type { get; set; }
		public List<PaisDto> Paises { get; set; }
		public bool TerminoIndexar { get; set; }
	}
	public class PaisDto : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public int IdPais { get; set; }
		public string NombrePais { get; set; }
	}

	public class Paises : IDocBase, IDocumentosMd5
	{
		public string Id { get; set; }
		public string Md5 { get; set; }
		public string Type { get; set; }
		public bool CatalogoProductos { get; set; }
		public List<EstructuraPais> ListaPaises { get; set; }
		public bool TerminoIndexar { get; set; }
	}
}

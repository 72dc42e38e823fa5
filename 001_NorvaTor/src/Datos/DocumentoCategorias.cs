using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
	/// <summary>
	/// Documento para almacenar categorias y su ordenamiento
	/// </summary>
	public class ItemCategoria
	{
		/// <summary>
		/// Constructor de item categoria
		/// </summary>
		public ItemCategoria() 
		{		
		}
		/// <summary>
		/// Id de la categoria
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// Imagen de la categoria
		/// </summary>
		public string Imagen { get; set; }
		/// <summary>
		/// Texto de la categoria
		/// </summary>
		public string Titulo { get; set; }
		/// <summary>
		/// lista de catalogos
		/// </summary>
		public List<ItemCatalogo> Catalogos { get; set; }
	}
}

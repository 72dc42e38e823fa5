/*
 * Holds the Imagen, Code, Talla and Contacto strings of one alternative; the constructor sets them
 * and they stay writable, and the RecyclerView adapter overwrites Imagen from Code when binding.
 */
namespace CyvoMex.Utilerias.Clases
{
	public class AlternativasExistentesModel
	{
		public string Imagen { get; set; }
		public string Code { get; set; }
		public string Talla { get; set; }
		public string Contacto { get; set; }

		public AlternativasExistentesModel(string imagen, string code, string talla, string contacto)
		{
			Imagen = imagen;
			Code = code;
			Talla = talla;
			Contacto = contacto;
		}
	}
}

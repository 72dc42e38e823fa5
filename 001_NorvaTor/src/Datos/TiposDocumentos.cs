/*
 * Collects string constants that name kinds of documents. Most are fixed names, while those
 * containing {0} are format templates that need one argument before use.
 */
namespace NorvaTor.Core.Datos
{
	public static class TiposDocumentos
	{
		/// <summary>
		/// Template: string.Format(Promociones, 5) gives "Promociones_5".
		/// </summary>
		public const string Promociones = "Promociones_{0}";
		public const string Usuario = "Usuario";
		public const string Settings = "Settings";
		public const string Token = "Token";
		public const string AppSettings = "AppSettings";
		public const string Idiomas = "Idiomas";
		public const string Paises = "Paises";
		public const string BolsaDeCompras = "BolsaCompras";
		public const string Parametros = "Parametros";
		public const string DatosUsuario = "DatosUsuario";
		public const string ListaDeDeseos = "ListaDeDeseos";
		public const string Sucursales = "Sucursales";
		public const string FotosEstrellas = "FotosEstrellas";
		public const string FotosContactos = "FotosContactos";
		public const string ListaContactos = "ListaContactos";
		public const string Bancos = "Bancos";
		public const string BancosMensualidades = "BancosMensualidades";
		public const string CategoriaDefault = "Cate_Busqueda_Producto_Lucene_{0}";
		public const string BolsadeComprasMemoria = "BolsaComprasMemoria";
		public const string BolsaDeCompraudn = "BolsaCompraUdn";
		public const string Notificaciones = "Notificaciones";
		/// <summary>
		/// Also a template, but declared as a static field rather than a const, so its value can be
		/// reassigned at run time.
		/// </summary>
		public static string MenuLateral = "menu_lateral_{0}";
	}
}

/*
 * Keeps one lazily created repository over the local Couchbase Lite database "am-db", opened
 * through Manager.SharedInstance, and makes sure an "AppSettings" document exists. Writes turn
 * every public property of an IDocBase type into a dictionary keyed by property name. Reads fetch
 * a document by Id and hand its properties to DictToObject. RespaldarBaseAnterior migrates on a
 * background task: it reads known documents from the older "app-db", removes its file, reopens
 * "am-db" and rewrites each document through the Respaldar helpers. Both that migration and
 * ReiniciarBase swap manager and cbDatabase.
 */
using Couchbase.Lite;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.Datos
{
	public partial class CBRepositorio
	{
		private static CBRepositorio instance = null;
		private static readonly object padlock = new object();
		private AppSettings settings;

		private Manager manager;
		private Database cbDatabase;

		public static CBRepositorio Instance
		{
			get
			{
				// The lock is taken on every read, not only the first, so two threads can never
				// both run the constructor, which opens the database.
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new CBRepositorio();
					}
					return instance;
				}
			}
		}

		private CBRepositorio()
		{
			InicializarBase();
		}

		/// <summary>
		/// Stores the document under its Id by reflecting all public properties of T, Id and Type
		/// included. A Token, for example, becomes the keys Id, Type and Valor. Any exception is
		/// written to the console and swallowed, so callers get no failure signal.
		/// </summary>
		public void SetDocument<T>(T document) where T : class, IDocBase, new()
		{
			try
			{
				Type t = typeof(T);
				Dictionary<string, object> properDict = new Dictionary<string, object>();
				System.Reflection.PropertyInfo[] properties = t.GetProperties();
				foreach (System.Reflection.PropertyInfo prop in properties)
				{
					properDict[prop.Name] = prop.GetValue(document);
				}

				Document doc = cbDatabase.GetExistingDocument(document.Id);
				if (doc != null)
				{
					doc.Purge();
				}
				else
				{
					doc = cbDatabase.GetDocument(document.Id);
				}

				doc.PutProperties(properDict);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error en CBRepositorio -> SetDocument: " + e.Message);
			}
		}

		/// <summary>
		/// With returnNull true, the default, a missing Id gives null, the default of a class T.
		/// With false, it calls GetDocument rather than GetExistingDocument.
		/// </summary>
		public T GetDocument<T>(string docId, bool returnNull = true)
	where T : class, IDocBase, new()
		{
			Document doc = returnNull ? cbDatabase.GetExistingDocument(docId)
									  : cbDatabase.GetDocument(docId);

			if (null == doc)
				return default(T);
			else
				return DictToObject<T>(doc.Properties);
		}

		public System.Threading.Tasks.Task<bool> RespaldarBaseAnterior()
		{
			// A fresh token source replaces any earlier one before Task.Run. RespaldarCarrito and
			// RespaldarWishList read it again later to pass its token to ConstruirLuceneProductos.
			AdministradorProductos.Instance.TokenCancelacionRespaldoBolsa = new CancellationTokenSource();

			return System.Threading.Tasks.Task.Run(() =>
			{
				try
				{


					//obtenemos la base de datos anterior para extraer
					var basedatosanterior = manager.GetExistingDatabase("app-db");
					if (basedatosanterior != null)
					{

						// Every old document is read before any file is deleted. Each one is null
						// when its Id is absent, and the Respaldar helpers skip nulls.
						var docs = this.GetDocumentAnterior<ContactsList>("contacts_list", basedatosanterior);
						var docsContactPics = this.GetDocumentAnterior<ContactsPicture>("contacts_picture", basedatosanterior);
						var docStar = this.GetDocumentAnterior<StarsPicture>("star_picture", basedatosanterior);
						var docShoppingCart = this.GetDocumentAnterior<ShoppingCart>("shopping_cart", basedatosanterior);
						var docWishList = this.GetDocumentAnterior<WishList>("wish_list", basedatosanterior);
						var docUsuario = this.GetDocumentAnterior<LoggedClientData>("pref_login_data", basedatosanterior);
						var docSettings = this.GetDocumentAnterior<Settings>("app_settings", basedatosanterior);
						var docToken = this.GetDocumentAnterior<TokenDoc>("token", basedatosanterior);

						//BORRAMOS LA BASE DE DATOS ANTERIOR

						var directory = manager.Directory;

						if (directory != null)
						{
							var files = System.IO.Directory.GetFiles(directory);

							if (files != null && files.Length > 0)
							{
								for (int i = 0; i < files.Length; i++)
								{
									if (files[i].Contains("app-db"))
									{
										System.IO.File.Delete(files[i]);
										Console.WriteLine("BORRA ARCHIVO DE BASE ANTERIOR");
										break;
									}
								}
							}
						}

						// Closing the manager and reopening "am-db" through the shared manager
						// points cbDatabase at the database that the Respaldar calls below write
						// into.
						manager.Close();

						manager = Manager.SharedInstance;
						cbDatabase = manager.GetDatabase("am-db");

						// restauramos los datos 

						RespaldarLogin(docUsuario);
						RespaldarToken(docToken);
						RespaldarFotoUsuario(docStar);
						RespaldarContactos(docs);
						RespaldarFotosContactos(docsContactPics);
						RespaldarCarrito(docShoppingCart);
						RespaldarWishList(docWishList);


						return true;
					}
					return false;
				}
				catch (Exception e)
				{
					Console.WriteLine("ERROR AL RESPALDAR BASE ANTERIOR");
					Console.WriteLine(e);
					return false;
				}



			}, AdministradorProductos.Instance.TokenCancelacionRespaldoBolsa.Token);

		}

		private T GetDocumentAnterior<T>(string docId, Database db, bool returnNull = true)
	where T : class, IDocBase, new()
		{
			Document doc = returnNull ? db.GetExistingDocument(docId)
									  : db.GetDocument(docId);

			if (null == doc)
				return default(T);
			else
				return DictToObject<T>(doc.Properties);
		}

		/// <summary>
		/// Runs only when the old list has contacts. It does not copy them but calls
		/// ConsultarContactosPorEstrella, and because it is async void, the caller does not wait
		/// for it.
		/// </summary>
		private async void RespaldarContactos(ContactsList lista)
		{
			if (lista?.Contacts?.Count > 0)
			{
				await AdministradorContactos.Instance.ConsultarContactosPorEstrella();
			}
		}

		/// <summary>
		/// A null or empty picture map writes nothing. Otherwise each key is turned into a string
		/// and the map is saved as the "FotosContactos" document through SetDocument.
		/// </summary>
		private void RespaldarFotosContactos(ContactsPicture fotosContactos )
		{
			if (fotosContactos?.pictures?.Count > 0)
			{
				FotosUsuarios fotosUsuario = new FotosUsuarios();
				fotosUsuario.Id = "FotosContactos";
				fotosUsuario.Type = "FotosContactos";
				fotosUsuario.Fotos = new Dictionary<string, string>();

				foreach (var item in fotosContactos.pictures)
				{
					fotosUsuario.Fotos.Add(item.Key.ToString(), item.Value);
				}

				SetDocument<FotosUsuarios>(fotosUsuario);
			}
		}

		/// <summary>
		/// Sets EnUso on every product in place and returns the same list. A null list throws
		/// inside the try, is logged, and null is returned.
		/// </summary>
		private List<Producto> ponerEnUsoProductos(List<Producto> productos)
		{
		try{
				productos.ForEach(x => x.EnUso = true);
		} catch (Exception e) {
			Console.WriteLine("Error en CBRepositorio -> ponerEnUsoProductos: " + e.Message);
		}
		return productos;
		}
		private void RespaldarFotoUsuario(StarsPicture fotosUsuario)
		{
			if (fotosUsuario?.pictures?.Count > 0)
			{
				FotosUsuarios fotos = new FotosUsuarios();
				fotos.Id = "FotosEstrellas";
				fotos.Type = "FotosEstrellas";
				fotos.Fotos = new Dictionary<string, string>();

				foreach (var item in fotosUsuario.pictures)
				{
					fotos.Fotos.Add(item.Key.ToString(), item.Value);
				}

				SetDocument<FotosUsuarios>(fotos);

			}
		}

		/// <summary>
		/// CodigoLenguajeActual goes through int.Parse, so a non-numeric code throws here, before
		/// the search starts, into RespaldarBaseAnterior's catch. The continuation runs after this
		/// method returns: it marks the found products in use, indexes them, then re-adds each
		/// saved cart line to the bag.
		/// </summary>
		private void RespaldarCarrito(ShoppingCart carrito)
		{
			if (carrito?.Products?.Count > 0)
			{
				var documentoIdProductos = carrito.Products.Select(x => x.Producto).ToList();

				var productos = AdministradorProductos.Instance.BusquedaProductos(string.Empty, AdministradorComun.Instance.ZonaPreciosActual, AdministradorComun.Instance.PaisActualNumerico, int.Parse(AdministradorComun.Instance.CodigoLenguajeActual), 1, documentoIdProductos);
				productos.ContinueWith((x) =>
				{
					var listaproductos = x.Result;
					listaproductos=ponerEnUsoProductos(listaproductos);
					AdministradorProductos.Instance.ConstruirLuceneProductos(listaproductos, AdministradorProductos.Instance.TokenCancelacionRespaldoBolsa.Token);
					foreach (var item in carrito.Products)
					{
						// A null ClaveContacto becomes "0" and so 0. Otherwise its text is parsed,
						// so a key of 1234 gives 1234L.
						AdministradorBolsa.Instance.AgregarProducto(item.Producto, item.ClaveTalla, item.DescripcionTalla, item.CantidadSolicitada, long.Parse(item.ClaveContacto != null ? item.ClaveContacto.ToString() : "0"), item.Estatus, item.Precio, item.Checked);
					}
				});
			}
		}

		/// <summary>
		/// Follows the same flow as RespaldarCarrito, but each saved product id goes back to the
		/// wish list instead of the bag.
		/// </summary>
		private void RespaldarWishList(WishList listaDeseos)
		{
			if (listaDeseos?.Products?.Count > 0)
			{
				List<string> docIdProductos = listaDeseos.Products.Select(x => x.Producto).ToList();
				var listaProductos = AdministradorProductos.Instance.BusquedaProductos(string.Empty, AdministradorComun.Instance.ZonaPreciosActual, AdministradorComun.Instance.PaisActualNumerico, int.Parse(AdministradorComun.Instance.CodigoLenguajeActual), 1, docIdProductos);
				listaProductos.ContinueWith((x) =>
				{
					var productos = x.Result;
								productos=ponerEnUsoProductos(productos);
					AdministradorProductos.Instance.ConstruirLuceneProductos(productos, AdministradorProductos.Instance.TokenCancelacionRespaldoBolsa.Token);
					foreach (var item in listaDeseos.Products)
					{
						AdministradorListaDeseos.Instance.AgregarProductoListaDeseos(item.Producto);
					}
				});
			}
		}

		private void RespaldarLogin(LoggedClientData login)
		{
			if (login != null)
			{
				Usuario user = new Usuario();
				user.Datos = login.DatosCliente;
				user.ClaveCliente = login.claveCliente;
				user.PaisCliente = login.paisCliente;
				user.UdnCliente = login.udnCliente;
				user.Id = "Usuario";
				user.Type = "Usuario";

				// A null DatosCliente throws here, after user is built but before it is saved. The
				// migration then ends in its catch and returns false.
				AdministradorComun.Instance.ZonaPreciosActual = login.DatosCliente.ZonaPrecios;
				AdministradorComun.Instance.PaisActual = login.paisCliente.ToString();

				SetDocument<Usuario>(user);
			}
		}

		private void RespaldarToken(TokenDoc tokenAnterior)
		{
			if (tokenAnterior?.Token != null)
			{
				Token token = new Token();
				token.Id = "Token";
				token.Type = "Token";
				token.Valor = tokenAnterior.Token;
				SetDocument<Token>(token);
			}
		}

		/// <summary>
		/// Deletes every file in the manager's directory, then closes the manager and reopens an
		/// empty "am-db" through the shared manager.
		/// </summary>
		private void ReiniciarBase()
		{

			var directory = manager.Directory;

			if (directory != null)
			{
				var files = System.IO.Directory.GetFiles(directory);

				if (files != null && files.Length > 0)
				{
					for (int i = 0; i < files.Length; i++)
					{
						System.IO.File.Delete(files[i]);
					}
				}
			}

			manager.Close();

			manager = Manager.SharedInstance;
			cbDatabase = manager.GetDatabase("am-db");
		}

		/// <summary>
		/// If opening fails or yields null, the database is reset. The finally block then loads
		/// "AppSettings", or saves a new one with only Id and Type set when it is missing.
		/// </summary>
		private void InicializarBase()
		{
			try
			{
				manager = Manager.SharedInstance;
				cbDatabase = manager.GetDatabase("am-db");

				if (null == cbDatabase)
				{
					throw new Exception("Error al crear la BD");
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				ReiniciarBase();
			}
			finally
			{
				settings = GetDocument<AppSettings>("AppSettings");                 
				if (settings == null)
				{
					settings = new AppSettings();
					settings.Id = "AppSettings";
					settings.Type = "AppSettings";
					SetDocument<AppSettings>(settings);
				}
			}
		}

	}
}

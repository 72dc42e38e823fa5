/*
 * Keeps two on-disk Lucene indexes under the user's personal folder, one for products and one for
 * contacts, and reads and writes them through one shared instance. Every index operation takes the
 * static lockLucene, so reads and writes on both indexes run one at a time. Nested calls on the
 * same thread still succeed because C# locks are reentrant. Each product or contact is stored as
 * JSON in the stored JsonLucene field, next to unstored fields used only for matching.
 * obtenerConsultaLucene turns a search string into a query on one of those fields, and
 * ObtenerDatos runs the query and deserializes the JSON. Each write method opens its own
 * IndexWriter, then commits or disposes it, merges the index to one segment and releases the
 * directory in finally.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using Couchbase.Lite;

using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Document = Lucene.Net.Documents.Document;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Search;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Util;
using Newtonsoft.Json;
using NorvaTor.Core.Negocio;
using System.Linq;
using System.Threading.Tasks;
using Version = Lucene.Net.Util.LuceneVersion;

namespace NorvaTor.Core.Datos
{
	public class LuceneRepositorio
	{
		/// <summary>
		/// Created lazily by Instance the first time it is read.
		/// </summary>
		private static LuceneRepositorio instance = null;
		/// <summary>
		/// Guards only the creation of the single instance.
		/// </summary>
		private static readonly object padlock = new object();
		/// <summary>
		/// Serializes all access to both indexes across threads.
		/// </summary>
		private static readonly object lockLucene = new object();
		/// <summary>
		/// Root folder for the indexes; they live in its IndiceNorvaTor and IndiceNorvaTorContactos
		/// subfolders.
		/// </summary>
		public readonly string DirectorioLucene;

		/// <summary>
		/// Shared product manager; ObtenerDatos resets and advances its ContadorProductos and
		/// publishes batches through its PublicarProductos.
		/// </summary>
		private AdministradorProductos productos;

		public static LuceneRepositorio Instance
		{
			get
			{
				// The check and the construction happen under padlock, so concurrent first reads
				// create a single instance.
				lock (padlock)
				{
					if (instance == null)
						instance = new LuceneRepositorio();
					return instance;
				}
			}
		}


		LuceneRepositorio()
		{
			productos = AdministradorProductos.Instance;
			DirectorioLucene = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// Clears leftover write.lock files before this instance opens any IndexWriter.
			borrarLockLucene();
		}

		#region Contactos

		/// <summary>
		/// Retorna el contacto pedido por clave.
		/// </summary>
		/// <param name="claveContacto">Llave del contacto</param>
		/// <returns></returns>
		public ContactoDto ObtenerContacto(string claveContacto)
		{
			lock (lockLucene)
			{
				try
				{
					// The StandardAnalyzer here matches the analyzed ClaveContacto field that
					// ConstruirLuceneContactos writes. Leading wildcards are allowed, so a key
					// such as "*45" also parses.
					var analyzer = new StandardAnalyzer(Version.LUCENE_30);
					var qp = new QueryParser(Version.LUCENE_30, "ClaveContacto", analyzer);
					qp.AllowLeadingWildcard = true;
					// The compound query holds one MUST clause, so it matches exactly what the
					// parsed key matches.
					BooleanQuery consultaCompuesta = new BooleanQuery();

					Query consutaContacto1 = qp.Parse(claveContacto);

					//Organizamos las consultas
					consultaCompuesta.Add(consutaContacto1, Occur.MUST);

					// The limit of 1 keeps only the best hit. The method returns null when there
					// is no hit or when any step throws.
					var listaContactos = ObtenerDatos<ContactoDto>(consultaCompuesta, "IndiceNorvaTorContactos", 1);
					if (listaContactos.Count > 0) return listaContactos[0];

				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerContacto: " + e.Message);
				}
				return null;
			}
		}

		/// <summary>
		/// Deletes the write.lock file in each index folder so that a new IndexWriter can be
		/// opened. The constructor calls this, and so does every LockObtainFailedException handler.
		/// </summary>
		private void borrarLockLucene()
		{
			// Callers in catch handlers already hold lockLucene, and the reentrant lock lets them
			// take it again.
			lock (lockLucene)
			{
				var writeLockeado = false;
				try
				{
					writeLockeado = File.Exists(Path.Combine(DirectorioLucene, "IndiceNorvaTor", "write.lock"));
					if (writeLockeado)
					{
						File.Delete(Path.Combine(DirectorioLucene, "IndiceNorvaTor", "write.lock"));
						writeLockeado = File.Exists(Path.Combine(DirectorioLucene, "IndiceNorvaTor", "write.lock"));
					}

					writeLockeado = File.Exists(Path.Combine(DirectorioLucene, "IndiceNorvaTorContactos", "write.lock"));
					if (writeLockeado)
					{
						File.Delete(Path.Combine(DirectorioLucene, "IndiceNorvaTorContactos", "write.lock"));
						writeLockeado = File.Exists(Path.Combine(DirectorioLucene, "IndiceNorvaTorContactos", "write.lock"));
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> borrarLockLucene: " + e.Message);
				}
			}
		}
		#endregion


		#region Productos
		/// <summary>
		/// Deletes every product document that the query built for the category matches.
		/// </summary>
		public void BorrarProductosDeCategoria(string categoria, CancellationToken token)
		{
			lock (lockLucene)
			{
				StandardAnalyzer analyzer = null;
				FSDirectory fsDir = null;
				IndexWriter writer = null;
				// This check sits outside the try, so a cancellation that is already requested
				// reaches the caller.
				token.ThrowIfCancellationRequested();
				try
				{
					Console.WriteLine("Borrando esta categoria ====: " + categoria);

					// Without "Cate_", the id gets "menu_": "Ropa" becomes "menu_Ropa", which is
					// neither numeric nor contains "prod_", so obtenerConsultaLucene searches it
					// as free text in TextoProductos. "Cate_X" stays as it is and is matched
					// exactly against Subcategoria.
					if (!categoria.Contains("Cate_"))
						categoria = "menu_" + categoria;
					token.ThrowIfCancellationRequested();

					var path = Path.Combine(DirectorioLucene, "IndiceNorvaTor");
					analyzer = new StandardAnalyzer(Version.LUCENE_30);
					fsDir = FSDirectory.Open(path);
					writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));
					token.ThrowIfCancellationRequested();

					Query consultaProducto = obtenerConsultaLucene(categoria);
					writer.DeleteDocuments(consultaProducto);
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (OperationCanceledException e) {
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
				}
				finally
				{
					// The deletes are committed even after a cancellation or an error, then the
					// index is merged into one segment before the writer is disposed.
					writer?.Commit();
					if (analyzer != null)
						analyzer.Dispose();
					if (writer != null)
						writer.ForceMerge(1);
					if (writer != null)
						writer.Dispose();
					fsDir?.Dispose();
				}
			}
		}

		/// <summary>
		/// Deletes each listed product by exact term on the unanalyzed ProductoId field. It returns
		/// true only when the loop finishes, and false on cancellation or on any error.
		/// </summary>
		public bool BorrarListaProductosLucene(List<string> listaProductos, CancellationToken token)
		{
			lock (lockLucene)
			{
				StandardAnalyzer analyzer = null;
				FSDirectory fsDir = null;
				IndexWriter writer = null;
				try
				{
					//Se abre el índice
					var path = Path.Combine(DirectorioLucene, "IndiceNorvaTor");
					fsDir = FSDirectory.Open(path);

					//Se abre el analizador
					token.ThrowIfCancellationRequested();
					analyzer = new StandardAnalyzer(Version.LUCENE_30);
					writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));

					foreach (string sku in listaProductos)
					{
						token.ThrowIfCancellationRequested();
						string skuCompleto = sku;
						// Ids get the "prod_" prefix when it is missing: "12345" becomes
						// "prod_12345".
						if (!sku.Contains("prod_"))
							skuCompleto = "prod_" + sku;

						//Ahora si borramos
						writer.DeleteDocuments(new Term("ProductoId", skuCompleto));
					}
					// The finally block still runs before this value is returned; disposing the
					// writer there writes the queued deletes.
					return true;

				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarListaProductosLucene: " + e.Message);
				} finally
				{
					if (analyzer != null)
						analyzer.Dispose();
					if (writer != null)
						writer.ForceMerge(1);
					if (writer != null)
						writer.Dispose();
					fsDir?.Dispose();
				}
				return false;
			}
		}

		/// <summary>
		/// Deletes one product through obtenerConsultaLucene. An id with "prod_" is sent to the
		/// ProductoId field there, so the prefix added below selects that branch.
		/// </summary>
		public bool BorrarProductoLucene(string idProducto)
		{
			lock (lockLucene)
			{
				StandardAnalyzer analyzer = null;
				FSDirectory fsDir = null;
				IndexWriter writer = null;
				try
				{
					if (!idProducto.Contains("prod_"))
						idProducto = "prod_" + idProducto;

					var path = Path.Combine(DirectorioLucene, "IndiceNorvaTor");
					analyzer = new StandardAnalyzer(Version.LUCENE_30);
					fsDir = FSDirectory.Open(path);
					writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));

					Query consultaProducto = obtenerConsultaLucene(idProducto);
					writer.DeleteDocuments(consultaProducto);
					// Committing here, before returning true, makes the delete durable even if the
					// merge in finally fails.
					writer.Commit();
					return true;
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductoLucene: " + e.Message);
				}
				finally
				{
					if (analyzer != null)
						analyzer.Dispose();
					if (writer != null)
						writer.ForceMerge(1);
					if (writer != null)
						writer.Dispose();
					fsDir?.Dispose();
				}
				return false;
			}
		}

		#endregion

		#region Contactos
		/// <summary>
		/// Retorna todos los contactos almacenados en el indice NorvaTorContactos.
		/// </summary>
		/// <returns></returns>
		public List<ContactoDto> ObtenerTodosContactos()
		{
			// MatchAllDocsQuery with a limit of 30 returns at most 30 contacts. A null from
			// ObtenerDatos becomes an empty list, and null is returned only when an exception is
			// thrown.
			lock (lockLucene)
			{
				try
				{
					MatchAllDocsQuery matchQ = new MatchAllDocsQuery();
					var listaContactos = ObtenerDatos<ContactoDto>(matchQ, "IndiceNorvaTorContactos", 30);
					if (listaContactos != null)
					{
						return listaContactos;
					}
					else
					{
						return new List<ContactoDto>();
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerContactos: " + e.Message);
				}
				return null;
			}
		}


		/// <summary>
		/// Removes every document from the contacts index.
		/// </summary>
		public bool BorrarContactos()
		{
			lock (lockLucene)
			{
				try
				{
					// The inner handlers swallow open and delete errors, so the method returns
					// false only when the finally block itself throws.
					IndexWriter writer = null;
					FSDirectory fsDir = null;
					try
					{
						var path = Path.Combine(DirectorioLucene, "IndiceNorvaTorContactos");
						StandardAnalyzer analyzer = new StandardAnalyzer(Version.LUCENE_30);
						fsDir = FSDirectory.Open(path);
						writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));

						writer?.DeleteAll();
						writer?.Commit();
					}
					catch (LockObtainFailedException e)
					{
						Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
						borrarLockLucene();
					}
					catch (Exception e)
					{
						Console.WriteLine("Error en UtileriasLucene -> BorrarContactos: " + e.Message);
					}
					finally
					{
						if (writer != null)
							writer.ForceMerge(1);
						if (writer != null)
							writer.Dispose();
						fsDir?.Dispose();
					}
					return true;
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarContactos: " + e.Message);
				}
				return false;
			}
		}
		#endregion


		/// <summary>
		/// Actualiza un producto en el archivo de lucene
		/// </summary>
		/// <param name="producto">Producto a actualizar.</param>
		public bool ActualizarProductoLucene(Producto producto)
		{
			lock (lockLucene)
			{
				try
				{
					// A null product returns false. Otherwise the product is reindexed alone with
					// indexarTodo and no subcategory, so nothing is deleted first, and
					// UpdateDocument replaces the document with the same ProductoId.
					if (producto != null)
					{
						var listaProducto = new List<Producto>();
						listaProducto.Add(producto);
						ConstruirLuceneProductos(listaProductos: listaProducto, indexarTodo: true);
						return true;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ActualizarProductoLucene: " + e.Message);
				}
				return false;
			}
		}

		/// <summary>
		/// Runs a product search and returns the hits sorted by ProductoId as strings, up to
		/// LimiteProductos. It returns null on errors.
		/// </summary>
		public List<Producto> CrearBusquedaProductos(string TextoBuscar, int LimiteProductos = 30, CancellationToken token = new CancellationToken(), bool esSeccionProductos = false)
		{
			lock (lockLucene)
			{
				try
				{
					token.ThrowIfCancellationRequested();
					Query consultaProducto = obtenerConsultaLucene(TextoBuscar, token);
					SortField sortField = new SortField("ProductoId", SortFieldType.STRING);
					Sort ordenamiento = new Sort(sortField);
					// The filter wraps the same query, so it does not narrow the results.
					// ObtenerDatos uses its sorted search overload only when both the filter and
					// the sort are given.
					QueryWrapperFilter filtro = new QueryWrapperFilter(consultaProducto);
					token.ThrowIfCancellationRequested();
					// TextoBuscar is passed on as the idSubcategoria argument.
					var listaProductos = ObtenerDatos<Producto>(consultaProducto, "IndiceNorvaTor", LimiteProductos, token, esSeccionProductos, TextoBuscar, filtro, ordenamiento);
					return listaProductos;
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> CrearBusquedaProductos: " + e.Message);
				}
				return null;
			}
		}

		/// <summary>
		/// Se crea el índice Lucene.
		/// </summary>
		/// <param name="listaContactos">Lista de contactos</param>
		public void ConstruirLuceneContactos(List<ContactoDto> listaContactos)
		{
			// Indexes each contact as JSON, with its key analyzed for search. UpdateDocument
			// replaces an earlier document found under the same ClaveContacto term. A null list
			// writes nothing, and the writer stays null.
			lock (lockLucene)
			{
				IndexWriter writer = null;
				FSDirectory fsDir = null;
				try
				{
					if (listaContactos != null)
					{

						StandardAnalyzer analyzer = new StandardAnalyzer(Version.LUCENE_30);
						var path = Path.Combine(DirectorioLucene, "IndiceNorvaTorContactos");
						fsDir = FSDirectory.Open(path);
						writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));

						var listaContactosFinal = new List<ContactoDto>();

						foreach (var contacto in listaContactos)
						{
							// make a new, empty document
							Document doc = new Document();
							var jsonDto = JsonConvert.SerializeObject(contacto);
							doc.Add(new Field("ClaveContacto", contacto.ClaveContacto.ToString(), Field.Store.NO, Field.Index.ANALYZED));
							doc.Add(new Field("JsonLucene", jsonDto, Field.Store.YES, Field.Index.NO));
							var contactograbado = new Term("ClaveContacto", contacto.ClaveContacto.ToString());
							writer.UpdateDocument(contactograbado, doc);
						}
					}
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en UtileriasLucene -> ConstruirLuceneContactoss: " + e.Message);
				}
				finally
				{
					writer?.Commit();
					if (writer != null)
						writer.ForceMerge(1);
					if (writer != null)
						writer.Dispose();
					fsDir?.Dispose();
				}
			}
		}

		/// <summary>
		/// Marks the Couchbase document as finished indexing and saves it. It touches no Lucene
		/// index, so it takes no lockLucene.
		/// </summary>
		public void GuardarDocumentoCouch<T>(string idSubCategoria) where T : class, IDocBase, IDocumentosMd5, new()
		{
			var listaProductosCouch = CBRepositorio.Instance.GetDocument<T>(idSubCategoria, true);
			listaProductosCouch.TerminoIndexar = true;
			CBRepositorio.Instance.SetDocument(listaProductosCouch);
		}
		/// <summary>
		/// Counts the documents that match the query built from criterio. It reads TotalHits from a
		/// search with int.MaxValue as the hit limit, and returns 0 on any error, including a null
		/// query.
		/// </summary>
		public int ObtenerConteoProductosLucene(string criterio)
		{
			lock (lockLucene)
			{
				try
				{
					Query consultaProducto = obtenerConsultaLucene(criterio);
					var path = Path.Combine(DirectorioLucene, "IndiceNorvaTor");
					FSDirectory fsDir = FSDirectory.Open(path);
					using (IndexReader lector = DirectoryReader.Open(fsDir))
					{
						IndexSearcher searcher = new IndexSearcher(lector);
						var listaProductos = searcher.Search(consultaProducto, int.MaxValue);
						return listaProductos.TotalHits;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerConteoProductosLucene: " + e.Message);
				}
				return 0;
			}
		}
		/// <summary>
		/// Se crea el índice Lucene.
		/// </summary>
		/// <param name="listaProductos">Lista de Productos del GZ</param>
		/// <param name="idSubCategoria"> ID de la subcategoría si se requiere la indexación de un solo documento couch</param>
		public void ConstruirLuceneProductos(List<Producto> listaProductos, CancellationToken token = new CancellationToken(), bool indexarTodo = true, string idSubCategoria = null, string tipoDocumento = null, Action guardarDocumento = null)
		{
			lock (lockLucene)
			{
				IndexWriter writer = null;
				FSDirectory fsDir = null;
				token.ThrowIfCancellationRequested();
				var ID_SUBCATEGORIA = string.Empty;
				var SUBCATEGORIA = string.Empty;
				var DEPARTAMENTO = string.Empty;
				try
				{
					int contProductosActuales = 0;
					if (indexarTodo)
					{
						if (!string.IsNullOrEmpty(idSubCategoria))
						{
							BorrarProductosDeCategoria(idSubCategoria, token);
						}
					}
					else
					{
						// Example: 250 documents already match and the list holds 300 products, so
						// only the products at positions 250 to 299 are written. If the count
						// fails, it is 0 and every product is written.
						contProductosActuales = ObtenerConteoProductosLucene(idSubCategoria);
					}
					var path = Path.Combine(DirectorioLucene, "IndiceNorvaTor");
					StandardAnalyzer analyzer = new StandardAnalyzer(Version.LUCENE_30);
					fsDir = FSDirectory.Open(path);
					writer = new IndexWriter(fsDir, new IndexWriterConfig(Version.LUCENE_30, analyzer));

					token.ThrowIfCancellationRequested();
					int cont = 0;
					// The loop runs over a copy of the list, so changes other code makes to the
					// list during the loop do not break it.
					foreach (var pro in listaProductos.ToArray())
					{
						if (indexarTodo || cont >= contProductosActuales)
						{

							token.ThrowIfCancellationRequested();

							Document doc = new Document();
							// The keys are built without spaces and with the current country
							// number. For Categoria "Hogar Limpio", Departamento "Cocina",
							// Subcategoria "Ollas" and country 7, the keys are "HogarLimpio_7",
							// "HogarLimpio_Cocina_7" and "HogarLimpio_Cocina_Ollas_7".
							SUBCATEGORIA = pro.Categoria.Trim().Replace(" ", "") + "_" + AdministradorComun.Instance.PaisActualNumerico;
							DEPARTAMENTO = pro.Categoria.Trim().Replace(" ", "") + "_" + pro.Departamento.Trim().Replace(" ", "") + "_" + AdministradorComun.Instance.PaisActualNumerico;
							//Genera el idSubcategoria
							ID_SUBCATEGORIA = pro.Categoria.Trim().Replace(" ", "") + "_" + pro.Departamento.Trim().Replace(" ", "") + "_" + pro.Subcategoria.Trim().Replace(" ", "") + "_" + AdministradorComun.Instance.PaisActualNumerico;
							// The key is set before serialization, so the stored JSON carries it.
							pro.idSubcategoria = ID_SUBCATEGORIA;
							var jsonDto = JsonConvert.SerializeObject(pro);
							doc.Add(new Field("ProductoId", pro.Id.ToString(), Field.Store.NO, Field.Index.NOT_ANALYZED));

							doc.Add(new Field("JsonLucene", jsonDto, Field.Store.YES, Field.Index.NO));
							doc.Add(new Field("Subcategoria", ID_SUBCATEGORIA, Field.Store.NO, Field.Index.NOT_ANALYZED));
							// Code, Modelo and every NombreProducto are joined with spaces into
							// one analyzed field for word search. A null Nombre adds nothing.
							doc.Add(new Field("TextoProductos", string.Join(" ", new[] { pro.Code, pro.Modelo }.Concat(pro.Nombre?.Select(x => x.NombreProducto) ?? Enumerable.Empty<string>())), Field.Store.NO, Field.Index.ANALYZED));
							// Indexed unanalyzed so that the code and model searches in
							// obtenerConsultaLucene match whole values; null becomes an empty
							// string.
							doc.Add(new Field("CodeProducto", pro.Code ?? string.Empty, Field.Store.NO, Field.Index.NOT_ANALYZED));
							doc.Add(new Field("ModeloProducto", pro.Modelo ?? string.Empty, Field.Store.NO, Field.Index.NOT_ANALYZED));

							doc.Add(new Field("Departamento", DEPARTAMENTO, Field.Store.NO, Field.Index.NOT_ANALYZED));
							doc.Add(new Field("Categoria", SUBCATEGORIA, Field.Store.NO, Field.Index.NOT_ANALYZED));

							// Replaces any document with the same ProductoId, so reindexing a
							// product never leaves a duplicate.
							var texto = new Term("ProductoId", pro.Id.ToString());
							token.ThrowIfCancellationRequested();
							writer?.UpdateDocument(texto, doc);
							token.ThrowIfCancellationRequested();
						}
						cont++;
					}
					token.ThrowIfCancellationRequested();
					// The callback runs only after every product has been written, and only when a
					// subcategory is given. A cancellation before this point skips it.
					if (!string.IsNullOrEmpty(idSubCategoria) && guardarDocumento != null)
					{
						guardarDocumento();
					}
					token.ThrowIfCancellationRequested();
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (OperationCanceledException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ConstruirLuceneProductos: " + e.Message);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ConstruirLuceneProductos: " + e.Message);
				}
				finally
				{
					// Commits even after a cancellation, so the products written up to that point
					// stay in the index.
					writer?.Commit();
					if (writer != null)
						writer.ForceMerge(1);
					if (writer != null)
						writer.Dispose();
					fsDir?.Dispose();
				}
			}
		}

		/// <summary>
		/// Crea la expresión de lucene que buscará los productos en el índice
		/// </summary>
		/// <param name="criterio"></param>
		/// <param name="token"></param>
		/// <returns>Expresión Lucene</returns>
		Query obtenerConsultaLucene(string criterio, CancellationToken token = new CancellationToken())
		{
			// Classifies criterio and builds the matching query. It returns null for a numeric
			// value of an unsupported length or on any error.
			lock (lockLucene)
			{
				try
				{
					token.ThrowIfCancellationRequested();
					criterio = criterio.Trim();
					// Hyphens are removed before classification. The spaced text is kept for
					// free-text search, and the spaceless form decides the case: "123-4567"
					// becomes "1234567" and goes to CodeProducto.
					criterio = criterio.Replace("-", "");
					var textoBusqueda = criterio;
					criterio = criterio.Replace(" ", "");

					int codigo;
					var analyzer = new StandardAnalyzer(Version.LUCENE_30);
					QueryParser qp;

					Query consultaProductos = null;
					// Numeric values need int.TryParse to succeed, so a digit string beyond the
					// int range, such as ten nines, is treated as text.
					if (int.TryParse(criterio, out codigo))
					{
						// Seven digits search CodeProducto, and 2 to 5 digits search
						// ModeloProducto. Digits pass through StandardAnalyzer unchanged, so they
						// can match the unanalyzed fields exactly.
						if (criterio.Length == 7)
						{
							qp = new QueryParser(Version.LUCENE_30, "CodeProducto", analyzer);
							consultaProductos = qp.Parse(criterio);
						}
						else if (criterio.Length >= 2 && criterio.Length <= 5)
						{
							qp = new QueryParser(Version.LUCENE_30, "ModeloProducto", analyzer);
							consultaProductos = qp.Parse(criterio);
						}
						else
						{
							return null;
						}
					}
					else
					{
						if (criterio.Contains("prod_"))
						{
							qp = new QueryParser(Version.LUCENE_30, "ProductoId", analyzer);
							consultaProductos = qp.Parse(criterio);
						}
						else if (criterio.Contains("Cate_"))
						{
							// KeywordAnalyzer keeps the whole id as one unchanged term, which
							// matches the unanalyzed Subcategoria field exactly, case included.
							qp = new QueryParser(Version.LUCENE_30, "Subcategoria", new KeywordAnalyzer());
							consultaProductos = qp.Parse(criterio);
						}
						else
						{
							qp = new QueryParser(Version.LUCENE_30, "TextoProductos", analyzer);
							// Free text uses the form that still has spaces, so several words
							// become separate clauses.
							consultaProductos = qp.Parse(textoBusqueda);
						}
					}
					token.ThrowIfCancellationRequested();
					return consultaProductos;
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerConsultaLucene: " + e.Message);
				}
				return null;
			}
		}
		/// <summary>
		/// Retorna los documentos del índice que cumplen la consulta.
		/// </summary>
		/// <returns>Lista de resultados; <c>null</c> si se lanzó la descarga de la subcategoría.</returns>
		List<T> ObtenerDatos<T>(Query consultaProducto, string archivo, int limiteProductos = 30, CancellationToken token = new CancellationToken(), bool esSeccionProductos = false, string idSubcategoria = null, QueryWrapperFilter filtro = null, Sort ordenamiento = null)
		{
			lock (lockLucene)
			{
				List<T> listaResultados = new List<T>();
				FSDirectory fsDir = null;
				try
				{
					var path = Path.Combine(DirectorioLucene, archivo);
					fsDir = FSDirectory.Open(path);

					token.ThrowIfCancellationRequested();
					using (IndexReader lector = DirectoryReader.Open(fsDir))
					{
						IndexSearcher searcher = new IndexSearcher(lector);
						//Buscamos
						TopDocs resultadosProductos = null;
						// The sorted overload is used only when both a filter and a sort are
						// given; otherwise hits come in score order.
						if (filtro != null && ordenamiento != null)
						{
							resultadosProductos = searcher.Search(consultaProducto, filtro, limiteProductos, ordenamiento);
						}
						else
						{
							resultadosProductos = searcher.Search(consultaProducto, limiteProductos);
						}
						token.ThrowIfCancellationRequested();
						List<T> productosLista = new List<T>();
						// Reset on every call; it counts every hit, including hits that are
						// skipped.
						productos.ContadorProductos = 0;

						// When nothing matches, the query is not the
						// Cate_Busqueda_Producto_Lucene_ subcategory, and it does not mention
						// ProductoId, the text after the first colon becomes a Couchbase id:
						// "Subcategoria:Cate_Ropa_7" gives "Cate_Ropa_7". A query string with no
						// colon throws here, the exception is caught, and an empty list is
						// returned.
						if (resultadosProductos.ScoreDocs.Count() == 0 && !consultaProducto.ToString().Contains("Subcategoria:Cate_Busqueda_Producto_Lucene_") && !consultaProducto.ToString().Contains("ProductoId"))
						{
							var separaConsulta = consultaProducto.ToString().Split(new String[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
							var existeSubcategoria = CBRepositorio.Instance.GetDocument<EstructuraItem>(separaConsulta[1], true);
							if (existeSubcategoria != null)
							{
								// The found document is marked for reindexing and its Md5 is
								// cleared. Then a download starts, and once it yields a result the
								// same search runs again with ProductosAnteriores cleared. The
								// method returns null at once, without waiting.
								existeSubcategoria.TerminoIndexar = false;
								existeSubcategoria.Md5 = null;
								CBRepositorio.Instance.SetDocument(existeSubcategoria);
								AdministradorComun.Instance.ValidarDescargaGZ<EstructuraItem>(separaConsulta[1], 1, true).ContinueWith(x =>
								{
									if (x.Result != null)
									{
										AdministradorProductos.Instance.ProductosAnteriores = new List<Producto>();
										ObtenerDatos<T>(consultaProducto, archivo, limiteProductos, token, esSeccionProductos, idSubcategoria, filtro, ordenamiento);
									}
								});
								return null;
							}
						}

						foreach (var iniciales in resultadosProductos.ScoreDocs)
						{
							token.ThrowIfCancellationRequested();
							// In section mode, hits whose position is below the count of
							// ProductosAnteriores are skipped, so only unpublished hits are read.
							// Example: with 400 published and 650 hits, positions 400 to 649 are
							// read.
							if (productos.ContadorProductos >= (AdministradorProductos.Instance?.ProductosAnteriores?.Count ?? 0) || !esSeccionProductos)
							{//Evitar la repetición de productos, solo se recorren los que no han salido.
								token.ThrowIfCancellationRequested();
								var docu = searcher.Doc(iniciales.Doc);
								T producto = JsonConvert.DeserializeObject<T>(docu.Get("JsonLucene"));
								token.ThrowIfCancellationRequested();
								// Outside section mode, hits go only to the returned list. In
								// section mode they go only to the batch, and the returned list
								// stays empty.
								if (!esSeccionProductos)
								{
									listaResultados.Add(producto);
								}

								if (esSeccionProductos)
								{
									productosLista.Add(producto);
									token.ThrowIfCancellationRequested();

									//Publicar cada 200 productos
									if ((productos.ContadorProductos % 200) == 0 || productos.ContadorProductos == (resultadosProductos.ScoreDocs.Length - 1))
									{
										// While either search flag is set, nothing is flushed and
										// the batch keeps growing.
										if (!AdministradorProductos.Instance.EsBusquedaSecundaria && !AdministradorProductos.Instance.EsBusquedaPrincipal)
										{
											token.ThrowIfCancellationRequested();
											if (AdministradorProductos.Instance.ProductosAnteriores == null)
											{
												AdministradorProductos.Instance.ProductosAnteriores = new List<Producto>();
											}
											token.ThrowIfCancellationRequested();
											// Published products are appended to
											// ProductosAnteriores, which sets the skip count for
											// the next call. The cast assumes T is Producto.
											AdministradorProductos.Instance.ProductosAnteriores.AddRange(productosLista as List<Producto>);
											token.ThrowIfCancellationRequested();
											var publicados = productosLista as List<Producto>;
											// A fresh list replaces the batch, so the published
											// list is not changed after the delayed publish
											// captures it.
											productosLista = new List<T>();
											// Publishes about 500 ms later on another thread,
											// without holding lockLucene.
											Task.Delay(500).ContinueWith((x) =>
									  {
										  productos.PublicarProductos?.Invoke(publicados);
									  });
										}
									}
								}
							}

							productos.ContadorProductos++;
						}
						token.ThrowIfCancellationRequested();
					}
					token.ThrowIfCancellationRequested();
				}
				catch (LockObtainFailedException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> BorrarProductosDeCategoria: " + e.Message);
					borrarLockLucene();
				}
				catch (OperationCanceledException e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerDatos: " + e.Message);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error en LuceneRepositorio -> ObtenerDatos: " + e.Message);
				}
				finally
				{
					fsDir?.Dispose();
				}
				// Holds every deserialized hit outside section mode. It is empty in section mode,
				// and holds only the items read before a cancellation or an error.
				return listaResultados;
			}
		}
	}
}

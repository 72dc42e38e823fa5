/*
 * A RecyclerView scroll listener that fetches the next page of product search results when the
 * user nears the end of the list. Each constructor binds one of three adapter kinds. When a fetch
 * is triggered, the next page is loaded on a background task and added on the UI thread to the
 * adapter that matches the current display mode. esperarCargarProductos lets only one page load
 * run at a time and is reopened after each append. loading turns off for good once a page comes
 * back empty.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Android.Views.Animations;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using System.Runtime.CompilerServices;

namespace CyvoMex
{
	public class EscuchaScrollRecyclerBusqueda : RecyclerView.OnScrollListener
	{
		/// <summary>
		/// Holds the last visible item position, not a count of items scrolled past.
		/// </summary>
		int itemsPasados;
		int contadorItemTotales;
		GridBigAdapterRecycler adapterGridGrande;
		GridSmallAdapterRecycler adapterGridChico;
		AdapterListaProductosRecycler adapterLista;
		/// <summary>
		/// Stays true until a page comes back empty. After that, this listener never fetches again.
		/// </summary>
		bool loading = true;
		int pais, idioma;
		string matrizUdn;
		object obj;
		/// <summary>
		/// Gate for page loads: it is closed inside the lock before a request starts and reopened
		/// on the UI thread after results are added.
		/// </summary>
		bool esperarCargarProductos = true;

		public EscuchaScrollRecyclerBusqueda(GridBigAdapterRecycler adapter)
		{
			adapterGridGrande = adapter;

			inicializarEscuchaScroll();
		}

		public EscuchaScrollRecyclerBusqueda(GridSmallAdapterRecycler adapter)
		{
			adapterGridChico = adapter;

			inicializarEscuchaScroll();
		}

		public EscuchaScrollRecyclerBusqueda(AdapterListaProductosRecycler adapter)
		{
			adapterLista = adapter;

			inicializarEscuchaScroll();
		}

		private void inicializarEscuchaScroll()
		{
			try
			{
				
				// The price zone, country and language are captured once, when the listener is
				// built. If parsing the language code throws, the error is logged and the fields
				// keep their defaults.
				matrizUdn = AdministradorComun.Instance.ZonaPreciosActual;
				pais = AdministradorComun.Instance.PaisActualNumerico;
				idioma = int.Parse(AdministradorComun.Instance.CodigoLenguajeActual);

				obj = new object();

			}
			catch (Exception ex)
			{
				Console.WriteLine("Error en EscuchaScrollRecyclerBusqueda - inicializarEscuchaScroll: " + ex.Message);
			}
		}

		public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
		{
			base.OnScrolled(recyclerView, dx, dy);
			try
			{
				// Only downward scrolling (positive dy) can trigger a load.
				if (dy > 0)
				{
					
					var administrador = AdministradorProductos.Instance;

					// The adapter is chosen by the current display mode, but only the adapter
					// given to the constructor is set. The mode must therefore match how this
					// listener was built.
					if (administrador.ListaMostrar == TipoListaMostrar.Grid_Grande)
					{
						contadorItemTotales = adapterGridGrande.ItemCount;
					}
					else if (administrador.ListaMostrar == TipoListaMostrar.Grid_Chico)
					{
						contadorItemTotales = adapterGridChico.ItemCount;
					}
					else if (administrador.ListaMostrar == TipoListaMostrar.Lista)
					{
						
						contadorItemTotales = adapterLista.ItemCount;
					}

					
					itemsPasados = ((LinearLayoutManager)recyclerView.GetLayoutManager()).FindLastVisibleItemPosition();

					if (loading)
					{
						// For example, with 100 items and the last visible position at 80, the
						// check 80 >= 80 passes and a load starts, provided no other load is
						// running.
						if (itemsPasados >= contadorItemTotales - 20 && esperarCargarProductos)
						{
							
							Task.Run(() => {


								// Several scroll events can queue tasks before the first one runs.
								// Checking the gate again inside the lock means only one of them
								// sends a request.
								lock (obj)
								{
									if (esperarCargarProductos)
									{
										esperarCargarProductos = false;


										int pagina = 0;

										// The page counter is advanced before the request. Which
										// counter is used depends on these flags; if neither is
										// set, page 0 is requested.
										if (ZalvazoApp.PaginacionBusquedaPrincipal)
										{
											pagina = ++administrador.PaginaActualBusquedaPrincipal;
										}
										else if (administrador.EsBusquedaSecundaria)
										{
											pagina = ++administrador.PaginaActualBusquedaSecundaria;
										}



										var taskProductos = administrador.BusquedaProductos(administrador.UltimaBusqueda,
																   matrizUdn,
																   pais,
																   idioma,
																   pagina,
																   null,
																   null);

										// The continuation runs after the request finishes. If the
										// request faulted, reading Result throws into the catch
										// below, and the gate is not reopened.
										taskProductos.ContinueWith((x) =>
										{
											try
											{
												var productosDetalle = x.Result;

												if (productosDetalle?.Count > 0)
												{
													if (administrador.ListaMostrar == TipoListaMostrar.Grid_Grande && adapterGridGrande != null)
													{
														((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
														{
															// Adapter data is only changed on the UI thread. The
															// gate is reopened here, after the append, so the
															// next load cannot start before these items are in
															// the list.
															adapterGridGrande.Productos.AddRange(productosDetalle);
															adapterGridGrande.RecargarRecycler(adapterGridGrande.Productos.Count - 1);
															esperarCargarProductos = true;
															contadorItemTotales = adapterGridGrande.ItemCount;
														});

													}
													else if (administrador.ListaMostrar == TipoListaMostrar.Grid_Chico && adapterGridChico != null)
													{
														((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
														{
															adapterGridChico.Productos.AddRange(productosDetalle);
															adapterGridChico.RecargarRecycler(adapterGridChico.Productos.Count - 1);
															esperarCargarProductos = true;
															contadorItemTotales = adapterGridChico.ItemCount;
														});

													}
													else if (administrador.ListaMostrar == TipoListaMostrar.Lista && adapterLista != null)
													{
														
														((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
														{
															adapterLista.Productos.AddRange(productosDetalle);
															
															adapterLista.RecargarRecycler(adapterLista.Productos.Count - 1);
															esperarCargarProductos = true;
															contadorItemTotales = adapterLista.ItemCount;
														});
														
													}


												}
												else
												{
													// An empty or null page means the results are
													// exhausted, so loading is switched off.
													loading = false;
												}


											}
											catch (Exception ex)
											{
												Console.WriteLine("Error en EscuchaScrollRecyclerBusqueda -> OnScrolled: " + ex.Message);
											}
										});

									}

								}

							});



						}

					}

				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error en EscuchaScrollRecyclerBusqueda -> OnScrolled: " + ex.Message);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Base;
using NorvaTor.Core.Plataformas.Base;
using NorvaTor.Core.Utilerias;
using CyvoMex.Sucursales.Activitys;
using CyvoMex.Utilerias.Clases;
using CyvoMex.Utilerias.Fragmentos;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
namespace CyvoMex.Sucursales.Contenedores
{
	/// <summary>
	/// Map of all branches. Tapping a marker's info window opens FragmentMapaSucursalDetalle for
	/// the branch whose name matches the marker title.
	/// </summary>
	public class FragmentSucursalesMapa : Fragment, IOnMapReadyCallback
	{

		public const string TAG = "FragmentSucursalesMapa";

		private List<DocumentoSucursalDto.SucursalDto> Sucursales = new List<DocumentoSucursalDto.SucursalDto>();

		GoogleMap mapa;
		SupportMapFragment mapView;
		AppPreferences preferences;

		View view;

		ChecarPermisos verificadorPermiso;

		bool locShown = false;
		/// <summary>
		/// Holds the map that has already been centred. MyLocationChange compares against it, so
		/// markers are added and the camera moved only once per map.
		/// </summary>
		GoogleMap mapaUbicado;

		/// <summary>
		/// Saved client branch coordinates from preferences. They are parsed with es-MX when
		/// present.
		/// </summary>
		string latidudSucursalCliente;
		string longitudSucursalCliente;
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			verificadorPermiso = new ChecarPermisos();
			HasOptionsMenu = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View root = base.OnCreateView(inflater, container, savedInstanceState);
			view = inflater.Inflate(Resource.Layout.FragmentSucursalesMapa, null);

			Sucursales = new List<DocumentoSucursalDto.SucursalDto>();
			// The map is requested only after the branch list has loaded, so the markers have
			// data. ContinueWith runs off the UI thread, hence RunOnUiThread. A map fragment that
			// already exists and is added is reused.
			cargarMapa().ContinueWith(x =>
			{
				Activity.RunOnUiThread(() =>
				{
					if (mapView == null || !mapView.IsAdded)
					{

						var options = new GoogleMapOptions()
							.InvokeMapType(GoogleMap.MapTypeNormal)
							.InvokeZoomControlsEnabled(false)
							.InvokeCompassEnabled(true);
						var ft = FragmentManager.BeginTransaction();

						mapView = SupportMapFragment.NewInstance(options);
						ft.Replace(Resource.Id.map, mapView).Commit();
					}
					mapView.GetMapAsync(this);

				});

			});
			return view;
		}

		/// <summary>
		/// Método que cargar el mapa incialmente.
		/// </summary>
		/// <returns>Nada.</returns>
		private async Task cargarMapa()
		{
			var sucursalesTask = await AdministradorSucursales.Instance.ObtenerSucursales();
			var sucursalesResponse = sucursalesTask;

			var listTemp = sucursalesResponse.ListaSucursales;
			//Se eliminan las sucursales que no tienen latitud y longitud y las que no tienen estado
			listTemp.RemoveAll(x => x.Latitude == "0" && x.Longitude == "0");
			// Branches with an empty Estado are dropped, and a null Estado throws. Above, a branch
			// is dropped only when both coordinates are "0"; a branch with just one "0" is kept.
			listTemp.RemoveAll(x => x.Estado.Equals(""));
			// Sucursales gets a new list, separate from the one held by the response.
			var lisTempCorrecta = new List<DocumentoSucursalDto.SucursalDto>();
			foreach (var sucursal in listTemp)
			{
				lisTempCorrecta.Add(sucursal);
			}
			this.Sucursales = lisTempCorrecta;
		}

		/// <summary>
		/// Evento de click al marcador del mapa
		/// </summary>
		/// <param name="sender">evento de click</param>
		/// <param name="e">Parámetros del evento.</param>
		private void MostrarDetallesSucursal(object sender, GoogleMap.InfoWindowClickEventArgs e)
		{
			if (ValidateConexionInternet.internet)
			{
				// Branch names act as keys. With duplicate names the first match wins, and an
				// unmatched title does nothing.
				var sucursal = Sucursales.Where(x => x.NombreSucursal == e.Marker.Title).FirstOrDefault();
				//Se envía la informacion de la sucruusal y se abre el fragmento de informacion mas detallada
				if (sucursal != null)
				{
					FragmentTransaction transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
					transaction.AddToBackStack(null);
					var fragment = new FragmentMapaSucursalDetalle();

					(ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
					// Commit only schedules the transaction, so the Arguments set below are in
					// place before the fragment creates its view.
					transaction.Replace(Resource.Id.contenedor_fragmento, fragment);
					transaction.Commit();


					Bundle bundle = new Bundle();
					//Abrimos el fragmento con la sucursal en especifico mandando los datos de la sucursal
					bundle.PutString("Sucursales", JsonConvert.SerializeObject(sucursal));
					fragment.Arguments = bundle;
				}
			}
			else
			{
				var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Contacto_InternetSinConexion);
				var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Contacto_ComprobarConexionDeInternet);
				var textoBotonAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.General_Aceptar);

				// The accept button only closes the dialog.
				EventHandler<DialogClickEventArgs> funcionAceptar = (send, ea) =>
				{
				};
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, funcionAceptar, null, null, textoBotonAceptar, null, null);
			}
		}

		/// <summary>
		/// Método ejecutado cuando el mapa esta listo
		/// </summary>
		/// <param name="googleMap">Mapa abierto</param>
		public async void OnMapReady(GoogleMap googleMap)
		{
			LatLng myLocation;
			double Latitud = 0;
			double Longitud = 0;
			try
			{
				mapa = googleMap;

				preferences = new AppPreferences(Activity as CatalogoActivity);
				latidudSucursalCliente = preferences.LatitudDNCliente;
				longitudSucursalCliente = preferences.LongitudUDNCliente;

				if (mapa != null)
				{
					mapa.SetInfoWindowAdapter(new InfoWindowAdapterMap(Context));
					mapa.InfoWindowClick += MostrarDetallesSucursal;

					bool GPS = ConnectionUtils.ValidarGPS();
					if (GPS)
					{
						mapa.MyLocationEnabled = true;

						mapa.MyLocationChange += (sender, e) =>
						{
							// This map is already centred, so further updates are ignored.
							if (mapaUbicado == googleMap)
								return;
							if (e.Location == null)
							{
								if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Activity) == ConnectionResult.Success)
								{
									var googleApiCLient = new GoogleApiClient.Builder(Activity)
										.AddApi(LocationServices.API)
										.Build();
									Android.Locations.Location locationTemp = null;
									try
									{
										locationTemp = LocationServices.FusedLocationApi.GetLastLocation(googleApiCLient);
									}
									catch (Exception)
									{
									}
									// No fused location either: nothing is drawn for this update,
									// and a later update tries again.
									if (locationTemp == null)
										return;
									Latitud = locationTemp.Latitude;
									Longitud = locationTemp.Longitude;
								}
							}
							else
							{
								Latitud = e.Location.Latitude;
								Longitud = e.Location.Longitude;
							}
							//Agregamos las marcas a las sucursales
							agregarMarcas();							
							// Markers are added on every update until mapaUbicado is set below.
							myLocation = new LatLng(Latitud, Longitud);
							//Animacion de camara.							
							mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(myLocation, 12));
							mapaUbicado = googleMap;
						};
					}
					else
					{
						//asegurar el mapamundi
						if (AdministradorComun.Instance.PaisActualNumerico == 0)
						{
							//Agregamos las marcas a las sucursales
							agregarMarcas();

							//Animacion de camara.
							mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(21.129765, -101.6667177), 3));
						}
						else
						{
							// Solamente si en prefenecias se tiene alguna ubicacion de la sucursal del cliente se hara la busqueda
							if (!string.IsNullOrEmpty(latidudSucursalCliente) && !string.IsNullOrEmpty(longitudSucursalCliente))
							{
								//Agregamos las marcas a las sucursales
								agregarMarcas();

								//Animacion de camara.
								mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(latidudSucursalCliente, CultureInfo.GetCultureInfo("es-MX")), double.Parse(longitudSucursalCliente, CultureInfo.GetCultureInfo("es-MX"))), 12));
							}
							else if (Latitud == 0 && Longitud == 0)
							{
								//Agregamos las marcas a las sucursales
								agregarMarcas();
								
								// With no saved client location, the map shows the fixed point at
								// zoom 3.
								myLocation = new LatLng(21.129765, -101.6667177);
								//Animacion de camara.
								mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(myLocation, 3));
							}
							else
							{
								//Obtenemos la latitud y longitud de cuando el usuario tiene desactivada la localizacion
								mapa.MyLocationChange += (sender, e) =>
								{
									//Agregamos las marcas a las sucursales
									agregarMarcas();
																
									if (!locShown)
									{
										//Animacion de camara.
										mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(e.Location.Latitude, e.Location.Longitude), 12));
									}
									locShown = true;
								};
							}
						}
					}
				}

			}
			catch (Exception)
			{
				//Agregamos las marcas a las sucursales
				agregarMarcas();				
				// Any failure above falls back to all markers and the fixed point at zoom 3.
				myLocation = new LatLng(21.129765, -101.6667177);
				mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(myLocation, 3));
			}

		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;

			return false;
		}
		public override void OnPause()
		{
			base.OnPause();
		}

		public override void OnResume()
		{
			base.OnResume();
			var actividad = Activity as CatalogoActivity;
			if (actividad != null)
			{
				actividad.SetActionBarTitle(base.Resources.GetString(Resource.String.Sucursales_Mapa)); ;

			}

			cargarMapa().ContinueWith(x =>
			{
				Activity.RunOnUiThread(() =>
				{
					var options = new GoogleMapOptions()
						.InvokeMapType(GoogleMap.MapTypeNormal)
						.InvokeZoomControlsEnabled(false)
						.InvokeCompassEnabled(true);
					var ft = FragmentManager.BeginTransaction();

					mapView = SupportMapFragment.NewInstance(options);
					mapView.GetMapAsync(this);

				});

			});
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
		}

		/// <summary>
		/// Método para agregar las marcas de las sucursales en el mapa
		/// </summary>
		public void agregarMarcas()
		{
			// One icon descriptor is shared by every marker.
			var aux = BitmapDescriptorFactory.FromResource(Resource.Drawable.markerWeltedex3);
			//Se recorren las sucursales obtenidas y se van agregando al mapa como marcas
			foreach (var item in Sucursales)
			{
				try
				{
					// Branches with empty coordinates are skipped. Unparseable ones throw and are
					// logged, and only that branch is lost.
					if (item.Latitude != "" && item.Longitude != "")
					{
						var direccion = "";
						var directionArray = item.Direccion.Split(' ');
						// i counts words from 1, so a newline follows the sixth word. Example:
						// eight words give a first line of six words and a second line of two, and
						// each word keeps a trailing space.
						int i = 1;
						for (int j = 0; j < directionArray.Length; j++)
						{
							direccion += directionArray[j] + " ";
							//Le damos salto de línea si la dirección es muy larga
							if (i == 6)
							{
								direccion += "\n";
							}
							i++;
						}

						var opcionesMarker = new MarkerOptions()
							.SetPosition(new LatLng(double.Parse(item.Latitude, CultureInfo.GetCultureInfo("es-MX")), double.Parse(item.Longitude, CultureInfo.GetCultureInfo("es-MX"))))
							.InvokeIcon(aux)
							.SetSnippet(direccion)
							.SetTitle(item.NombreSucursal);
						mapa.AddMarker(opcionesMarker);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					Console.WriteLine(item.Latitude.ToString() + " " + item.Longitude.ToString());
				}
			}
		}
	}
}

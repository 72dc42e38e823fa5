/*
 * Shows company branches on a map. OnCreate inflates the layout, adds a MapFragment tagged "map"
 * when none exists and fetches the branch list in the background. The continuation filters the
 * list into Sucursales and then, on the UI thread, sets a custom action-bar title and calls
 * SetupMapIfNeeded, which, once _map is set, adds one marker per branch and picks the starting
 * camera position. OnPause and OnResume turn the my-location layer off and on with the activity.
 * MarcaSucursales holds a branch's name, description, position, image, id and an optional Marker.
 */
using System.Collections.Generic;
using System;

using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;

using Newtonsoft.Json;
using NorvaTor.Core.Datos;
using Android.Locations;
using Java.Net;
using NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.ServicioUtils;
using CyvoMex.Messages.Fragments;


namespace CyvoMex.Sucursales.Utilerias
{
  [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
  public partial class MapaSucursales : AndroidX.Fragment.App.FragmentActivity, IOnMapReadyCallback
  {
    GoogleMap _map;
    MapFragment _mapFragment;
    AppPreferences preferences;
    private bool locShown;
    /// <summary>
    /// Filled by the OnCreate continuation and read by AddMarkers; it stays empty if the fetch
    /// fails.
    /// </summary>
    List<DocumentoSucursalDto.SucursalDto> Sucursales = new List<DocumentoSucursalDto.SucursalDto>();

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      preferences = new AppPreferences(this);

      // Shared code such as InicializarMapa reads strings through ZalvazoApp.ActividadActual, so
      // it is set before anything else runs.
      ZalvazoApp.ActividadActual = this;

      SetContentView(Resource.Layout.MapaSucursales);
      InitMapFragment();

      AdministradorSucursales.Instance.ObtenerSucursales()
       .ContinueWith((res) =>
       {
          // A faulted or canceled fetch, or a null list, is only logged; the UI block below still
          // runs, with Sucursales empty.
          if (res.IsFaulted || res.IsCanceled || res.Result?.ListaSucursales == null)
          {
            Console.WriteLine(res.Exception?.ToString());
          }
          else
          {
          var sucursalResult = res.Result;
          var listaSucursal = sucursalResult.ListaSucursales;
          var itemMostrar = new AppPreferences(this);

          // Removes only entries whose coordinates are both exactly "0"; a value such as "0.0"
          // stays.
          listaSucursal.RemoveAll(x => x.Latitude == "0" && x.Longitude == "0");

          // Entries with an empty Estado are dropped as well.
          listaSucursal.RemoveAll(x => x.Estado.Equals(""));

          var result = new List<DocumentoSucursalDto.SucursalDto>();

          foreach(var z in listaSucursal) { result.Add(z); }

                    Sucursales.AddRange(result);
          }
                    // The continuation may run off the UI thread, so the action bar and map work
                    // are posted back; this happens whether or not the fetch succeeded.
                    RunOnUiThread(() => {

                        ActionBar.SetDisplayHomeAsUpEnabled(true);
                        ActionBar.SetHomeButtonEnabled(true);

                        View vista = LayoutInflater.From(this).Inflate(Resource.Layout.Widgets, null);
                        TextView Titulo = vista.FindViewById<TextView>(Resource.Id.tvTitle);
                        Titulo.Text = Resources.GetString(Resource.String.Sucursales);
                         
                        ActionBar.CustomView = vista;
                        ActionBar.SetDisplayShowCustomEnabled(true);

                        SetupMapIfNeeded();

                    });
       });

    }

    #region public
    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      MenuInflater.Inflate(Resource.Menu.list_menu, menu);

      return true;
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      var id = item.ItemId;

      if (id == Android.Resource.Id.Home)
      {
        Finish();
        OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
      }

      return false;
    }

    protected override void OnPause()
    {
      base.OnPause();

      if (_map != null)
        _map.MyLocationEnabled = false;
    }

    protected override void OnResume()
    {
      base.OnResume();
      if (_map != null)
        _map.MyLocationEnabled = true;
    }
    #endregion

    private void AddMarkers()
    {


      // One icon descriptor is shared by every marker.
      var img = BitmapDescriptorFactory.FromResource(Resource.Drawable.placeholder);

      for (int i = 0; i < Sucursales.Count; i++)
      {
        var sucursal = Sucursales[i];
        try
        {
          var marca = new MarkerOptions()
             .SetPosition(new LatLng(Convert.ToDouble(sucursal.Latitude), Convert.ToDouble(sucursal.Longitude)))
             .InvokeIcon(img)
             .SetSnippet(sucursal.Direccion)
             .SetTitle(sucursal.NombreSucursal);

          _map.AddMarker(marca);

        }catch(Exception ex)
        {
          // A branch whose coordinates fail to parse is logged with its raw values and skipped,
          // and the loop goes on.
          Console.WriteLine(ex.Message);
          Console.WriteLine(sucursal.Latitude + " " + sucursal.Longitude);

        }



      }
    }

    private void InitMapFragment()
    {
      // Looking up the "map" tag first keeps a recreated activity from adding a second fragment.
      _mapFragment = FragmentManager.FindFragmentByTag("map") as MapFragment;

      if (_mapFragment == null)
      {
        GoogleMapOptions mapOptions = new GoogleMapOptions()
            .InvokeMapType(GoogleMap.MapTypeNormal)
            .InvokeZoomControlsEnabled(true)
            .InvokeCompassEnabled(true);

        var fragTx = FragmentManager.BeginTransaction();
        _mapFragment = MapFragment.NewInstance(mapOptions);


        // The "map" tag must match the lookup in the first line of this method.
        fragTx.Add(Resource.Id.map, _mapFragment, "map");
        fragTx.Commit();
      }

    }

    private void MapOnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
    {

    }

    private void SetupMapIfNeeded()
    {
            try
            {
                // Nothing happens while _map is null.
                if (_map != null)
                {
                    if (_map != null)
                    {
                        AddMarkers();

                        if (_map != null)
                            _map.MyLocationEnabled = true;

                        var location = _map.MyLocation;
                        LatLng loc;

                        var Latitud = preferences.LatitudDNCliente;
                        var Longitud = preferences.LongitudUDNCliente;
                        // Country code 0 shows fixed coordinates at zoom 3, a wide view.
                        if (AdministradorComun.Instance.PaisActualNumerico == 0)
                        {
                            double paisLatitud = 21.129765;
                            double paisLongitud = -101.6667177;

                            _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(paisLatitud, paisLongitud), 3));
                        }
                        else if (!string.IsNullOrEmpty(Latitud) && !string.IsNullOrEmpty(Longitud) && int.Parse(Latitud) != 0 && int.Parse(Longitud) != 0)
                        {
                            // Reached only when both saved strings are non-empty and parse with
                            // int.Parse as nonzero whole numbers; a decimal such as "21.5" makes
                            // int.Parse throw and jumps to the catch, skipping the remaining
                            // camera steps.
                            double lat = Convert.ToDouble(Latitud);
                            double lon = Convert.ToDouble(Longitud);

                            _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(lat, lon), 12));
                        }
                        else
                        {
                            // With no usable saved position, the first location update centers the
                            // camera at zoom 12, and locShown blocks later moves.
                            _map.MyLocationChange += (sender, e) =>
                            {
                                if (!locShown)
                                {
                                    _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(e.Location.Latitude, e.Location.Longitude), 12));
                                }
                                locShown = true;
                            };
                        }

                        // A current location captured before the branches above overrides their
                        // camera move.
                        if (location != null)
                        {
                            loc = new LatLng(location.Latitude, location.Longitude);
                            _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(loc, 12));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Console.WriteLine("ERROR MAPA " + ex.ToString());
            }
        }
  }

  /// <summary>
  /// Plain holder pairing a branch's display data with its map position; only the five-argument
  /// constructor fills the fields.
  /// </summary>
  public class MarcaSucursales
  {
    public MarcaSucursales()
    {

    }
    public MarcaSucursales(string nombre, string descripcion, LatLng ubicacion, string imagen, string id)
    {
      this.Nombre = nombre;
      this.Descripcion = descripcion;
      this.Ubicacion = ubicacion;
      this.Imagen = imagen;
      this.Id = id;
    }
    public string Id { get; set; }
    public string Descripcion { get; set; }

    public string Imagen { get; set; }
    /// <summary>
    /// The constructor leaves this unset; it is filled only through the property.
    /// </summary>
    public Marker Marcador { get; set; }
    public string Nombre { get; set; }
    public LatLng Ubicacion { get; set; }
  }
}

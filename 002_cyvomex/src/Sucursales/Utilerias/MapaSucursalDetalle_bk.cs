/*
 * Activity that shows one branch's details: name, address, city, opening hours and phone lists in
 * text views, plus a map with a single marker at the branch coordinates. OnCreate fills the views
 * from the branch in _sucursal, then Mapa adds or reuses a map fragment and asks for its map
 * asynchronously. The MapaListo callback stores the ready map in mMapaListo and calls
 * cargarMarcas, which copies it into mMap and places the marker. cargarMarcas also runs from
 * OnCreate and OnResume, but it does nothing until the map is ready and nothing once mMap is set.
 */
using System;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using Newtonsoft.Json;
using NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias;
using NorvaTor.Core.Datos.ConstantUtils;
using CyvoMex.Authentication.Activities;

using Android.Content.PM;
using Android.Gms.Maps.Model;
using Android.Text;
using Android.Text.Format;
using Java.Text;
using Java.Util;

using Geocoder = Android.Locations.Geocoder;
using Locaction = Android.Locations.Location;
using Thread = System.Threading.Thread;
using AndroidX.Fragment.App;
using Android.Gms.Maps;
//using CyvoMex.Resources.Resources;

using CyvoMex.Sucursales.Utilerias;
using Java.Interop;

namespace CyvoMex.Sucursales.Utilerias
{
  using Android.Gms.Maps;

  [Activity(Label = "MapaSucursalDetalle", ScreenOrientation =ScreenOrientation.Portrait)]
  public class MapaSucursalDetalle_bk : AndroidX.Fragment.App.FragmentActivity
  {
    /// <summary>
    /// Must be non-null before OnCreate runs, because its fields and lists are read with no checks.
    /// </summary>
    public Sucursal _sucursal { get; set; }

    /// <summary>
    /// Set by cargarMarcas once a map is available; while it is non-null, cargarMarcas adds no more
    /// markers.
    /// </summary>
    GoogleMap mMap;
    /// <summary>
    /// Written only by the ready callback; cargarMarcas reads it to learn whether the map exists
    /// yet.
    /// </summary>
    GoogleMap mMapaListo;
    SupportMapFragment _mapFragment;

    /// <summary>
    /// Links the map's ready event back to the activity, so the marker is placed as soon as the map
    /// can accept it.
    /// </summary>
    private class MapaListo : Java.Lang.Object, IOnMapReadyCallback
    {
      readonly MapaSucursalDetalle_bk _actividad;

      public MapaListo(MapaSucursalDetalle_bk actividad) { _actividad = actividad; }

      public void OnMapReady(GoogleMap googleMap)
      {
        _actividad.mMapaListo = googleMap;
        _actividad.cargarMarcas();
      }
    }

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

      // Always returns false, even after handling Home.
      return false;
    }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(Resource.Layout.activity_mapa_sucursal_detalle);

      // Inicia código de navegación en android auto
      if (NavigationBridge.FinishedNavigating != null)
      {
        // Runs the pending handler once and then clears it, so only the first activity created
        // after it is set will call it.
        NavigationBridge.FinishedNavigating(this);
        NavigationBridge.FinishedNavigating = null;
      }



      var NombreSucursal = FindViewById<TextView>(Resource.Id.nombreSucursalMapaDetalle);
      var DireccionSucursal = FindViewById<TextView>(Resource.Id.Direccion);
      var CiudadSucursal = FindViewById<TextView>(Resource.Id.Ciudad);
      var HorarioSucursal = FindViewById<TextView>(Resource.Id.Horario);

      var TelSucursal = FindViewById<TextView>(Resource.Id.TelSucursal);
      var TelCallCenter = FindViewById<TextView>(Resource.Id.TelCallCenter);

      NombreSucursal.Text = _sucursal.Nombre;
      // Parts are joined with single spaces even when empty: "Av", "10", "" and "01000" give "Av
      // 10  01000".
      DireccionSucursal.Text = _sucursal.Direccion + " " + _sucursal.Numero + " " + _sucursal.NumeroInterior + " " + _sucursal.CodigoPostal;
      CiudadSucursal.Text = _sucursal.Colonia + "\n" + _sucursal.Ciudad + ", " + _sucursal.Estado;

      string Horario = "";
      // Each entry ends with a newline, including the last one.
      foreach (var ho in _sucursal.Horario)
      { Horario += ho + "\n"; }
      HorarioSucursal.Text = Horario;

      string ts = "";
      foreach (var t in _sucursal.Telefonos)
      { ts += t + "\n"; }

      string tsap = "";
      foreach (var t in _sucursal.TelefonosSap)
      { tsap += t + "\n"; }

      TelSucursal.Text = ts;
      TelCallCenter.Text = tsap;

      #region ActionBar
      ActionBar.SetDisplayHomeAsUpEnabled(true);
      ActionBar.SetHomeButtonEnabled(true);
      #endregion

      Mapa();
      // The map is usually not ready yet here, so this call normally adds nothing; the ready
      // callback repeats it.
      cargarMarcas();

      View vista = LayoutInflater.From(this).Inflate(Resource.Layout.Widgets, null);
      TextView Titulo = vista.FindViewById<TextView>(Resource.Id.tvTitle);
      Titulo.Text = Resources.GetString(Resource.String.DetalleSucursal);

      ActionBar.CustomView = vista;
      ActionBar.SetDisplayShowCustomEnabled(true);
    }

    protected override void OnResume()
    {
      base.OnResume();
      cargarMarcas();
    }

    private void cargarMarcas()
    {
      if (mMap == null)
      {
        // With mMapaListo still null, mMap stays null and the next call tries again.
        mMap = mMapaListo;
        if (mMap != null)
        {
          

          var marca = new MarcaSucursales();

          marca.Nombre = _sucursal.Nombre;
          marca.Descripcion = _sucursal.Direccion;

          marca.Ubicacion = new LatLng(_sucursal.Latitud, _sucursal.Longitud);
          marca.Marcador = mMap.AddMarker(new MarkerOptions()
              .SetPosition(marca.Ubicacion)
              .SetTitle(marca.Nombre)
              .SetSnippet(marca.Descripcion)
              .InvokeIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.placeholder)));

          // Zoom level 15 centers the camera closely on the branch marker.
          mMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marca.Ubicacion, 15));
        }
      }
    }

    private void Mapa()
    {
      // Looking up the tag "mapa" reuses a fragment that is already attached, for example one
      // restored after a configuration change, so no second map is added.
      var myFragment = SupportFragmentManager.FindFragmentByTag("mapa");
      if (myFragment == null)
      {
        GoogleMapOptions mapOptions = new GoogleMapOptions()
            .InvokeMapType(GoogleMap.MapTypeNormal)
            .InvokeZoomControlsEnabled(true);

        var trans = SupportFragmentManager.BeginTransaction();
        _mapFragment = SupportMapFragment.NewInstance(mapOptions);
        trans.Add(Resource.Id.mapView, _mapFragment, "mapa");
        trans.Commit();
      }
      (myFragment as SupportMapFragment ?? _mapFragment)?.GetMapAsync(new MapaListo(this));
    }



  }

}

using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Base;
using NorvaTor.Core.Plataformas.Base;
using NorvaTor.Core.Utilerias;
using CyvoMex.Sucursales.Contenedores;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoMex.Utilerias.Fragmentos;
namespace CyvoMex.Sucursales.Adaptadores
{
	/// <summary>
	/// One list holds both city header rows and branch rows. Each item's Encabezado flag decides
	/// which row layout it gets.
	/// </summary>
	public class AdapterRecyclerSucursales : RecyclerView.Adapter
	{

		/// <summary>
		/// The caller's list is stored as given, not copied. Only ItemCount allows it to be null;
		/// the other methods index it directly.
		/// </summary>
		public List<DocumentoSucursalDto.SucursalDto> Sucursales;

		public AdapterRecyclerSucursales(List<DocumentoSucursalDto.SucursalDto> sucursales)
		{
			this.Sucursales  = sucursales;
		}
		public override int ItemCount => Sucursales != null ? Sucursales.Count : 0;

		/// <summary>
		/// Metodo que obtiene la sucursal actual de acuerdo con la posicion
		/// </summary>
		/// <param name="pos">posicion de la Lita</param>
		/// <returns>sucursal</returns>
		public DocumentoSucursalDto.SucursalDto ObtenerSucursalActual(int pos)
		{
			try
			{
				// A position outside the list is logged and gives null. The click handler then
				// does nothing.
				return Sucursales[pos];
			}
			catch (Exception e)
			{
				Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + e.Message);
			}

			return null;
		}

		public class RecyclerViewHolder : RecyclerView.ViewHolder
		{
			public TextView Sucrusal;
			public TextView Direccion;
			public View view;
			ChecarPermisos verificadorPermisos;

			public RecyclerViewHolder(View view, AdapterRecyclerSucursales actividad)
				: base(view)
			{
				this.view = view;
				Sucrusal = view.FindViewById<TextView>(Resource.Id.textView_viewListaSucursales_sucursal);
				Direccion = view.FindViewById<TextView>(Resource.Id.textView_viewListaSucursales_Direccion);

				view.Click += delegate
				{
					if (ValidateConexionInternet.internet)
					{
						// The row's position is read back from the Tag that OnBindViewHolder sets
						// on every bind, so recycled rows report their current position.
						var itemPosit = int.Parse(view.Tag.ToString());
						var sucursal = actividad.ObtenerSucursalActual(itemPosit);

						//Se envía la informacion de la sucruusal y se abre el fragmento de informacion mas detallada
						if (sucursal != null)
						{
							FragmentTransaction transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
							transaction.AddToBackStack(null);
							var fragment = new FragmentMapaSucursalDetalle();

							(ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
							transaction.Replace(Resource.Id.contenedor_fragmento, fragment);
							transaction.Commit();
							Bundle bundle = new Bundle();
							//Abrimos el fragmento con la sucursal en especifico mandando los datos de la sucursal
							bundle.PutString("Sucursales", JsonConvert.SerializeObject(sucursal));
							// The branch goes to the detail fragment as JSON under the
							// "Sucursales" key.
							fragment.Arguments = bundle;

						}
					}
					else
					{
						var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Contacto_InternetSinConexion);
						var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Contacto_ComprobarConexionDeInternet);
						var textoBotonAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.General_Aceptar);

						// The dialog has only an accept button, and pressing it does nothing more.
						EventHandler<DialogClickEventArgs> funcionAceptar = (send, ea) =>
						{
						};
						(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, funcionAceptar, null, null, textoBotonAceptar, null, null);
					}
				};
			}
		}

		public class RecyclerViewHolderHeader : RecyclerView.ViewHolder
		{
			public TextView Ciudad;
			public View view;

			public RecyclerViewHolderHeader(View view)
				: base(view)
			{
				this.view = view;
				Ciudad = view.FindViewById<TextView>(Resource.Id.textView_viewListaProductoEncabezado_categoria);

			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			

			//Obtenemos la sucursal y se la Seteamos a cada elemento de la viewholder respectiva
			if (holder is RecyclerViewHolder)
			{
				var view = (RecyclerViewHolder)holder;
				view.view.Tag = position;
				var producto = Sucursales[position];
				// The address and state are joined with a comma, for example "Av. Juárez 10,
				// Jalisco".
				view.Direccion.Text = producto.Direccion + ", " + producto.Estado;
				view.Sucrusal.Text = producto.NombreSucursal;
			}
			else
			{
				// Any holder that is not a branch row is treated as a header.
				var view = (RecyclerViewHolderHeader)holder;
				view.view.Tag = position;
				var producto = Sucursales[position];
				view.Ciudad.Text = producto.Estado;
				
			}
		}


		/// <summary>
		/// Método para crear el viewholder
		/// de acuerdo si el elemento es encabezado
		/// o sucursal y cargar la plantilla
		/// xml correspondiente y agregar al viewholder
		/// </summary>
		/// <param name="parent">view del componente</param>
		/// <param name="viewType">tipo de vista</param>
		/// <returns>view holder</returns>
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View v;
			// View type 1 is the header, matching the value GetItemViewType returns.
			if (viewType == 1)
			{
				var productEncabezado = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewListaSucursalesEncabezado, null, false);
				return new RecyclerViewHolderHeader(productEncabezado);
			}
			else
			{
				v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewListaSucursales, null, false);
				return new RecyclerViewHolder(v, this);
			}

		}

		/// <summary>
		/// Returns 1 for header rows and 0 for branch rows. OnCreateViewHolder relies on these two
		/// values.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			base.GetItemViewType(position);
			if (Sucursales[position].Encabezado)
				return 1;
			else
				return 0;
		}

	}
}

/*
 * Shows a dialog where the user picks a size, a quantity from 1 to 10 and, when
 * AdministradorUsuarios.Instance.EsEstrella is true, a client, and then adds the product to the
 * bag. OnCreate restores the product and wish-list flag from the JSON that OnSaveInstanceState
 * writes. OnCreateView builds the title, calls InitViews to fill the size spinner (querying sizes
 * remotely for offer or SMP products) and wires the buttons. GuardarEnBolsa validates the choices,
 * checks the bag limits, updates the product index and adds the item. On dismissal, the static
 * DialogEvent and the instance Dismissed event report whether an item was added; two nested
 * adapters feed the spinner and the client list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Patrones;
using NorvaTor.Core.Utilerias;
using AndroidX.Fragment.App;
using Com.Nostra13.Universalimageloader.Core;
using Newtonsoft.Json;
using Stringer = System.String;

namespace CyvoMex
{
    /// <summary>
    /// ESTE DIALOGO ES EL QUE SE MUESTRA AL PRESIONAR "AGREGAR A BOLSA"
    /// </summary>
    public class DialogAgregarBolsa : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Product being offered. It is set by the constructor or by OnCreate from saved state, and
        /// must be non-null before OnCreateView reads its Code.
        /// </summary>
        private Producto _product;
        /// <summary>
        /// Becomes true only after GuardarEnBolsa adds the product, and is passed to both dismissal
        /// events.
        /// </summary>
        private bool showcounter;
        /// <summary>
        /// When true, a successful add also removes the product from the wish list.
        /// </summary>
        private bool deseos;
        /// <summary>
        /// Set by the spinner's ItemSelected handler; GuardarEnBolsa refuses to continue while it
        /// is null.
        /// </summary>
        private Producto.TallaDto tallaSeleccionada;
        public static Producto productrestore = null;
        /// <summary>
        /// claveTalla of the selected spinner entry. It stays -1 until the spinner reports a
        /// selection; 0 marks the "which one?" placeholder, which GuardarEnBolsa rejects.
        /// </summary>
        private double _current_size = -1;
        private View rootView;
        private Spinner _seek;
        private TextView _titulo_bolsa_dialog;
        private Button btn_aceptar;
        private Button btn_cancelar;
        private Stringer str;
        private TextView _label_ultimas_smp;
        private TextView _countLabel;
        private TextView counterViewBadge;
        private FrameLayout frameLayout;
        /// <summary>
        /// Quantity shown in _countLabel. CambiarCantidad keeps it between 1 and 10 once the first
        /// call has raised it from 0.
        /// </summary>
        private int _count;
        private ListView lista_clientes;
        private AdapterListaClientes _adapter;

        /// <summary>
        /// Number of bag products captured in OnCreateView and reported as
        /// DismissArgs.PreviousCount; it stays -1 if the view was never created.
        /// </summary>
        private int previous_count = -1;
        private int positionList = -1;
        /// <summary>
        /// Guards the one-time subscription of the spinner and plus/minus handlers, so a retried
        /// InitViews does not attach them twice or bump the quantity again.
        /// </summary>
        private bool _vistasIniciadas;
        public static string TAG = "DialogAgregarBolsa";

        /// <summary>
        /// Static saved scroll state for the client list; OnViewCreated applies it once and then
        /// clears it.
        /// </summary>
        private static IParcelable mListViewScrollPos = null;

        /// <inheritdoc />
        public DialogAgregarBolsa(Producto product, bool deseos)
        {
            // The parameterless constructor leaves _product null, so an instance recreated by the
            // framework depends on OnCreate reading the saved bundle.
            _product = product;
            this.deseos = deseos;
        }


        /// <inheritdoc />
        public DialogAgregarBolsa()
        {

        }

        /// <inheritdoc />
        /// <summary>
        ///     On create function.
        /// </summary>
        /// <param name="savedInstanceState"><see cref="T:Android.OS.Bundle" /></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;

            // On recreation, the product comes back from the "producto" JSON written by
            // OnSaveInstanceState; otherwise _product would be null when OnCreateView reads it.
            if (savedInstanceState != null)
            {
                _product = JsonConvert.DeserializeObject<Producto>(savedInstanceState.GetString("producto"));
                deseos = savedInstanceState.GetBoolean("deseos");
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     On Create View function. here we indicate layout file that we gonna be using and set events.
        /// </summary>
        /// <param name="inflater"><see cref="T:Android.Views.LayoutInflater" /></param>
        /// <param name="container"><see cref="T:Android.Views.ViewGroup" /></param>
        /// <param name="savedInstanceState"><see cref="T:Android.OS.Bundle" /></param>
        /// <returns><see cref="T:Android.Views.View" /></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The no-title feature has to be requested before content is inflated into the window,
            // so this runs first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            rootView = inflater.Inflate(Resource.Layout.DialogAgregarBolsa, container, true);

            lista_clientes = rootView.FindViewById<ListView>(Resource.Id.lv_clientes_bolsa);
            _titulo_bolsa_dialog = rootView.FindViewById<TextView>(Resource.Id.tv_titulo_bolsa_dialog);

            // Formats the title. For example, Code "1234567" becomes "123-4567"; Substring(3, 4)
            // needs at least seven characters, and anything after the seventh is dropped. An empty
            // Code falls back to Modelo.
            if (!_product.Code.Equals(""))
            {
                str = _product.Code;
                str = str.Substring(0, 3) + "-" + str.Substring(3, 4);
            }
            else
            {
                str = _product.Modelo;
            }

            _titulo_bolsa_dialog.Text = str;
            // Reset before InitViews so the first call attaches the handlers and sets the starting
            // quantity to 1.
            _vistasIniciadas = false;
            InitViews();

            StyleButtons();

            // The client list is built only for these users. A null contact list becomes empty,
            // and the adapter's Contactos setter still prepends the user's own entry at index 0.
            if (AdministradorUsuarios.Instance.EsEstrella)
            {
                var contactos = AdministradorContactos.Instance.ListaContactos;
                if (contactos == null)
                {
                    contactos = new List<ContactoDto>();
                }
		_adapter = new AdapterListaClientes(Activity, contactos);

		lista_clientes.Adapter = _adapter;

		// Setting CurrentContacto calls NotifyDataSetChanged, so the highlighted row follows the
		// tap.
		lista_clientes.ItemClick += (sender, e) =>
		{
			_adapter.CurrentContacto = _adapter[e.Position];
			positionList = e.Position;
		};
		// This relies on the handler above already being attached and on row 0 existing, which the
		// Contactos setter guarantees for these users.
		lista_clientes.PerformItemClick(null, 0, 0); // Con el fin de que se leccione el item generado con estrella.
	    }

	    // Snapshot taken before any add, so dismissal listeners can compare it with the new bag
	    // count.
	    this.previous_count = AdministradorBolsa.Instance.NumeroProductos;

            Button btnAddClient = rootView.FindViewById<Button>(Resource.Id.btn_add_client);
	    btnAddClient.Click += (a, b) => { AddClient(); };

	    btn_aceptar = rootView.FindViewById<Button>(Resource.Id.btn_aceptar_dialog);
	    // GuardarEnBolsa is awaited inside an async event lambda, so its awaits do not block the
	    // button's UI thread.
	    btn_aceptar.Click += async (sender, e) => { await GuardarEnBolsa(); };

	    btn_cancelar = rootView.FindViewById<Button>(Resource.Id.btn_cancelar_dialog);
	    btn_cancelar.Click += (sender, e) => { Dismiss(); };

	    var titulo_cliente = rootView.FindViewById<TextView>(Resource.Id.titulo_cliente);
            var linea_ = rootView.FindViewById<View>(Resource.Id.linea_);
            var linea = rootView.FindViewById<View>(Resource.Id.linea);
	    // For other users the whole client section is hidden, and GuardarEnBolsa uses contact key
	    // 0.
	    if (!AdministradorUsuarios.Instance.EsEstrella)
	    {
		lista_clientes.Visibility = ViewStates.Gone;
		btnAddClient.Visibility = ViewStates.Gone;
		titulo_cliente.Visibility = ViewStates.Gone;
		linea_.Visibility = ViewStates.Gone;
		linea.Visibility = ViewStates.Gone;
	    }

            return rootView;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Function called when the dialog fragment will be restored. Here we save the state of
        ///     the components.
        /// </summary>
        /// <param name="savedInstanceState"><see cref="T:Android.OS.Bundle" /></param>
        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
            // Serialises with object-reference preservation so shared objects in the product graph
            // round-trip. OnCreate reads back the same "producto" and "deseos" keys.
            savedInstanceState.PutString("producto", JsonConvert.SerializeObject(_product, Formatting.None, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));
            savedInstanceState.PutBoolean("deseos", deseos);
        }


        /// <summary>
        /// Reads the cached connectivity flag. When offline it shows a toast (only while attached
        /// to an activity) and stops; otherwise it stores this dialog in
        /// DialogElegirAgregarContacto.DialogoActual and asks CatalogoActivity to show the client
        /// dialog under TAG.
        /// </summary>
        public async void AddClient()
        {
	    bool internet = ValidateConexionInternet.internet;
	    if(!internet){                
		if (Activity != null) {
		    Toast.MakeText(global::Android.App.Application.Context, Resources.GetString(Resource.String.no_internet), ToastLength.Short).Show();
		}
		return; // Verifica conexión a internet
	    }
	    else
	    {
	    var mAct = Activity as CatalogoActivity;
	    if(mAct != null){
		DialogElegirAgregarContacto.DialogoActual = this;
		var dialog = mAct.ShowDialogCliente(TAG, this);
	    }

        }
        }

        /// <summary>
        /// Clears the activity's client-dialog reference and reloads the contacts. The Contactos
        /// setter re-sorts them and reinserts the user's own entry. Any exception, such as a
        /// non-CatalogoActivity host, a null _adapter or a null contact list reaching OrderBy, is
        /// logged rather than thrown.
        /// </summary>
        public void CerrarContacto(){
            try{
                CatalogoActivity activity = Activity as CatalogoActivity;
                activity.dialog_clientes = null;

                var contactos = AdministradorContactos.Instance.ListaContactos;
                _adapter.Contactos = contactos;
            } catch (Exception e){
                Log.Error("NorvaTor", "Error en CerrarContacto: " + e.Message);
            }
        }

        /// <inheritdoc />
        /// <param name="view"><see cref="T:Android.Views.View" /></param>
        /// <param name="savedInstanceState"><see cref="T:Android.OS.Bundle" /></param>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Restores the client list scroll position once, then clears the static so later
            // dialogs start at the top.
            if (mListViewScrollPos != null)
            {
                lista_clientes.OnRestoreInstanceState(mListViewScrollPos);
                mListViewScrollPos = null;
            }
        }

        /// <summary>
        ///     This function initialize the components.
        /// </summary>
        protected async void InitViews()
        {
            // Builds the spinner's size list. Offer or SMP products query their sizes remotely;
            // other products use their own Tallas and get a placeholder first when there is more
            // than one size.
            var tallasLista = new List<Producto.TallaDto>();

            var tallaLabel = new Producto.TallaDto();
            _seek = rootView.FindViewById<Spinner>(Resource.Id.product_seek);
            _label_ultimas_smp = rootView.FindViewById<TextView>(Resource.Id.label_ultimas_smp);
            // Looked up here because OnCreateView calls InitViews before it assigns these buttons
            // itself.
            btn_aceptar =  rootView.FindViewById<Button>(Resource.Id.btn_aceptar_dialog);
            btn_cancelar = rootView.FindViewById<Button>(Resource.Id.btn_cancelar_dialog);

            // The current activity supplies resources, progress visibility and message dialogs
            // throughout; this code expects it to be a CatalogoActivity.
            var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;

            var esSmpOferta = AdministradorProductos.Instance.EsProductoOfertaoSMP(_product);
            _label_ultimas_smp.Text = string.Empty;
            if (esSmpOferta) //true siempre y cuando sea Seminueva o Descatalogada y no hayan sido previamente consultadas.
            {
                _label_ultimas_smp.Text = actividad.Resources.GetString(Resource.String.consultando_existencias);
                _label_ultimas_smp.TextSize = 18f;

                // Both buttons stay disabled during the query, so the dialog can be neither
                // accepted nor cancelled until sizes are known.
                btn_aceptar.Enabled = false;
                btn_cancelar.Enabled = false;

                try
                {
                    if (ValidateConexionInternet.Validar())
                    {
                        actividad.SetProgressVisibility(ViewStates.Visible);

                        //Hago la consulta de existencias y los precios por zona del producto
                        await AdministradorProductos.Instance.ConsultarTallas(_product).ContinueWith(x =>
                        {
                            ((global::Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                            {
                                if (x.Result.Tallas.Count > 0)
                                {
                                    //Lleno la lista de existencias
                                    tallasLista = x.Result.Tallas;
                                }
                                else
                                {
                                    Dismiss();
                                    actividad.MostrarDialogoSoloAceptar(Stringer.Empty, actividad.Resources.GetString(Resource.String.msj_mercado_secundario_sin_existencias), null);
                                }
                            });
                        });

                        // Progress is hidden once the awaited query and its continuation have
                        // finished.
                        actividad.SetProgressVisibility(ViewStates.Gone);
                    }
                    else
                    {
                        var tit = actividad.Resources.GetString(Resource.String.titUpps);
                        var msj = actividad.Resources.GetString(Resource.String.no_internet);
                        var titBtnAceptar = actividad.Resources.GetString(Resource.String.reintentar);
                        var titBtnCancelar = actividad.Resources.GetString(Resource.String.TitCancelar);

                        // Retry calls InitViews again, and _vistasIniciadas stops the handlers
                        // from being attached a second time. Cancel does nothing, leaving the
                        // dialog open.
                        EventHandler<DialogClickEventArgs> aceptar = (EventHandler<DialogClickEventArgs>)delegate (object sender, DialogClickEventArgs e)
                        {
                            InitViews();
                        };
                        EventHandler<DialogClickEventArgs> canceslar = (EventHandler<DialogClickEventArgs>)delegate (object sender, DialogClickEventArgs e)
                        {
                            return;
                        };

                        actividad.MostrarDialogoGenerico(tit,
                                        msj,
                                        aceptar,
                                        canceslar,
                                        null,
                                        titBtnAceptar,
                                        titBtnCancelar,
                                        null
                        );
                    }

                    // Reached after either the query or the offline prompt: the label switches to
                    // the sizes text and both buttons are re-enabled.
                    _label_ultimas_smp.Text = actividad.Resources.GetString(Resource.String.tallas);
                    btn_aceptar.Enabled = true;
                    btn_cancelar.Enabled = true;
                }
                catch (Exception e)
                {
                    // Any failure while querying is logged and the dialog closes.
                    Console.WriteLine("Error al consultar las tallas..." + e.Message);
                    Dismiss();
                }
            }
            else
            {
                // Example: with one size, the list holds just that size, so position 0 is a real
                // size. With three sizes, the list has four entries, and position 0 is the
                // placeholder with claveTalla 0.
                if (_product.Tallas.ToList() != null)
                {
                    if (_product.Tallas.ToList().Count() == 1)
                    {
                        tallasLista = _product.Tallas.ToList();
                    }
                    else
                    {
                        //establezca el ¿cual desea en el texto del spinner
                        tallaLabel.claveTalla = 0;
                        tallaLabel.descTalla = Resources.GetString(Resource.String.msgCuales);
                        tallasLista.Add(tallaLabel);

                        tallasLista.AddRange(_product.Tallas.ToList());
                    }
                }
            }
            
            // A fresh adapter is set on every InitViews call, so a retry replaces the previous
            // list.
            _seek.Adapter = new TallasAdapter(actividad, tallasLista);

            if (!_vistasIniciadas)
            {
                // Stores both the chosen DTO and its key, which GuardarEnBolsa checks together.
                _seek.ItemSelected += (sender, e) => 
                {
                    tallaSeleccionada = ((TallasAdapter)_seek.Adapter)[e.Position];
                    _current_size = tallaSeleccionada.claveTalla;
                };
            }

            //la posicion 0 del adapter de tallas corresponde al ¿cuàl? que se va a mostrar
            _seek.SetSelection(0);

            // Must be found before CambiarCantidad(1), which writes to it; the first call moves
            // _count from 0 to 1.
            _countLabel = rootView.FindViewById<TextView>(Resource.Id.count_label);
            if (!_vistasIniciadas)
            {
                _vistasIniciadas = true;
                CambiarCantidad(1);
                var but_menos = rootView.FindViewById<Button>(Resource.Id.but_menos);
                but_menos.Click += (sender, e) => { CambiarCantidad(-1); };
                var but_mas = rootView.FindViewById<Button>(Resource.Id.but_mas);
                but_mas.Click += (sender, e) => { CambiarCantidad(1); };
            }
        }

        /// <summary>
        ///     This function changes the counter displayed on screen.
        /// </summary>
        /// <param name="n">integer</param>
        public void CambiarCantidad(int n)
        {
            // Trace: at 10 with n = +1 it returns unchanged; at 10 with n = -1 it becomes 9; at 1
            // with n = -1 it becomes 0 and is clamped back to 1. With steps of ±1 the result stays
            // in 1 to 10.
            if (_count >= 10 && n != -1)
                return;
            _count += n;
            if (_count < 1)
                _count = 1;
            _countLabel.Text = string.Format("{0}", _count);
        }

        /// <summary>
        /// Static event, so every subscriber receives each dialog's showcounter, whichever instance
        /// is dismissed.
        /// </summary>
        public static event DialogEventHandler DialogEvent;


        /// <summary>
        /// Both events fire before the base dismissal. The static one receives only the flag; the
        /// instance one also receives the earlier bag count.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            if (DialogEvent != null)
            {
                DialogEvent(showcounter);
            }
            if (Dismissed != null)
            {
                Dismissed(this, new DismissArgs() { ShowCounter = showcounter, PreviousCount = previous_count });
            }
            base.OnDismiss(dialog);
        }

        public event EventHandler<DismissArgs> Dismissed;

        /// <summary>
        /// Carries whether a product was added and the bag count captured when the view was
        /// created.
        /// </summary>
        public class DismissArgs : System.EventArgs
        {
            public bool ShowCounter;
            public int PreviousCount;
        }

        public override void OnResume()
        {
            // Runs on every resume: it makes the window full screen with a transparent background
            // and removes dimming by clearing the flag and setting the amount to 0.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            WindowManagerLayoutParams attributes = Dialog.Window.Attributes;
            attributes.Flags = attributes.Flags & ~WindowManagerFlags.DimBehind;
            attributes.DimAmount = 0.0f;
            Dialog.Window.Attributes = attributes;
            base.OnResume();
        }

         /// <summary>
         /// Gives three views the border_button background. The inflated layout must contain all
         /// three ids, or the lookup yields null before SetBackgroundResource.
         /// </summary>
         private void StyleButtons()
            {
                  var DismissBtn = rootView.FindViewById(Resource.Id.dismiss_btn);
                  DismissBtn.SetBackgroundResource(Resource.Drawable.border_button);
                  var OkBtn = rootView.FindViewById(Resource.Id.btn_ok);
                  OkBtn.SetBackgroundResource(Resource.Drawable.border_button);
                  var CancelBtn = rootView.FindViewById(Resource.Id.btn_close);
                  CancelBtn.SetBackgroundResource(Resource.Drawable.border_button);
            }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Tag here is the fragment's own Tag property, not the static TAG field.
            Log.Info(Tag, "OnDetroy");
        }

        public override void OnDetach()
        {
            base.OnDetach();
            Log.Info(Tag, "OnDetach");
        }

        /// <summary>
        ///     Validates the selected size, quantity and client and adds the product to the bag.
        /// </summary>
        private async Task GuardarEnBolsa()
        {
            // Checks run in order: a real size, a positive quantity, then a client for EsEstrella
            // users. The missing-client return skips the bag badge refresh that every other path
            // reaches at the end.
            if (tallaSeleccionada != null && !_current_size.Equals(0d))
            {
                if (_count > 0)
                {
                    // Stays 0 for users without the client list; the user's own entry in that list
                    // also has ClaveContacto 0.
                    long claveContacto = 0;
                    if (AdministradorUsuarios.Instance.EsEstrella)
                    {
                        var contacto = _adapter.CurrentContacto;
                        if (contacto == null)
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resources.GetString(Resource.String.msj_seleccione_cliente), ToastLength.Short).Show();
                            return;
                        }
                        claveContacto = contacto.ClaveContacto;
                    }

                    // The consumer price is converted to decimal through its string form for both
                    // the limit check and the add.
                    var zona = AdministradorProductos.Instance.ObtenerPreciosPorZona(_product);
                    // The first check concerns the total number of alternatives in the bag. The
                    // second concerns units of this product and size; its key is the Id segment
                    // after the first underscore ("A_123_B" gives "123"), and the size is
                    // converted to Int16.
                    bool mostrarMensajeTotalBolsa = await AdministradorBolsa.Instance.ChecarCantidadProductos(EnumTipoCantidadBolsa.Alternativas, null, 0, null, _count, 0, null, decimal.Zero, false);
                    bool mostrarMensajeUnidades = await AdministradorBolsa.Instance.ChecarCantidadProductos(EnumTipoCantidadBolsa.Unidades, _product.Id.Split('_')[1], Convert.ToInt16(_current_size), tallaSeleccionada.descTalla, _count, claveContacto, "RF", decimal.Parse(zona.PrecioConsumidor.ToString()), true);

                    // The product is added only when neither limit check asks for a message.
                    if (!mostrarMensajeTotalBolsa && !mostrarMensajeUnidades)
                    {
                        // The product is marked in use and re-indexed, then an indexable copy is
                        // built and indexed. Only a true result from that second update with a
                        // non-null copy leads to the bag add.
                        _product.EnUso = true;
                        await AdministradorProductos.Instance.ActualizarProductoLucene(_product);
                        var product = AdministradorProductos.Instance.ObtenerProductoIndexar(null, _product);

                        // The continuation runs off the UI thread, so every view change goes
                        // through RunOnUiThread on the fragment's activity or, if it is detached,
                        // the current activity.
                        await AdministradorProductos.Instance.ActualizarProductoLucene(product).ContinueWith(async x =>
                        {
                            if (x.Result)
                            {
                                if (product != null)
                                {
                                    AdministradorBolsa.Instance.AgregarProducto(_product.Id.Split('_')[1], Convert.ToInt16(_current_size), tallaSeleccionada.descTalla, _count, claveContacto, "RF", decimal.Parse(zona.PrecioConsumidor.ToString()), true);
                                    if (deseos)
                                    {
                                        AdministradorListaDeseos.Instance.EliminarProductoListaDeseos(_product.Id.Split('_')[1]);
                                    }
                                    // Set before Dismiss so OnDismiss reports that an item was
                                    // added.
                                    showcounter = true;
                                    (Activity ?? (global::Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                    {
                                        Dismiss();
                                    });
                                }
                                else
                                {
                                    (Activity ?? (global::Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                    {
                                        // When no indexable product is available, the user is told
                                        // it is unavailable, the catalogue is reset to its banners
                                        // and the dialog closes.
                                        Toast.MakeText(global::Android.App.Application.Context, Resources.GetString(Resource.String.msj_producto_no_disponible), ToastLength.Short).Show();
                                        Activity.RunOnUiThread(() =>
                                        {
                                            (Activity as CatalogoActivity).ClearBackStack();
                                            (Activity as CatalogoActivity).MostrarBanners();
                                        });
                                        Dismiss();
                                    });
                                }
                            }
                            else
                            {
                                (Activity ?? (global::Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                {
                                    // A false index update shows a generic error. This dialog is
                                    // not dismissed, so the user can try again.
                                    var actividadActual = Activity ?? (global::Android.App.Activity)ZalvazoApp.ActividadActual;
                                    var titulo = actividadActual.Resources.GetString(Resource.String.titAviso);
                                    var mensaje = actividadActual.Resources.GetString(Resource.String.msj_error_agregar_bolsa);
                                    (actividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
                                });
                            }
                        });
                    }
                    else
                    {
                        var catalogo = ZalvazoApp.ActividadActual as CatalogoActivity;
                        var titulo = catalogo.GetString(Resource.String.titBolsa);
                        if (mostrarMensajeTotalBolsa)
                        {
                            // The limit shown comes from the "CantidadAlternativasBolsa"
                            // parameter, or "40" when it is empty or missing.
                            var parametro = AdministradorComun.Instance.ObtenerValorDeParametros("CantidadAlternativasBolsa");
                            var limite = string.IsNullOrEmpty(parametro) ? "40" : parametro;
                            var mensaje = string.Format(catalogo.GetString(Resource.String.msj_limite_alternativas_bolsa), limite);
                            catalogo.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                        }
                        else if (mostrarMensajeUnidades)
                        {
                            // Same pattern for units per alternative, defaulting to "10".
                            var parametro = AdministradorComun.Instance.ObtenerValorDeParametros("UnidadesXAlternativa");
                            var limite = string.IsNullOrEmpty(parametro) ? "10" : parametro;
                            var mensaje = string.Format(catalogo.GetString(Resource.String.msj_limite_unidades_alternativa), limite);
                            catalogo.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                        }
                    }
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resources.GetString(Resource.String.msj_cantidad_invalida), ToastLength.Short).Show();
                }
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resources.GetString(Resource.String.msj_seleccione_talla), ToastLength.Short).Show();
            }

            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBadged("bolsa");
        }

        #region "Adapter TALLAS"

        /// <summary>
        ///     This adapter holds the sizes of the product.
        /// </summary>
		public class TallasAdapter : BaseAdapter<Producto.TallaDto>  
        { 
			/// <summary>
			/// Sizes in spinner order; when the list comes from InitViews with several sizes, index
			/// 0 is the placeholder.
			/// </summary>
			List<Producto.TallaDto> itemsTalla;

			Context context;

			readonly LayoutInflater _inflater;

			/// <summary>
			/// Leaves the list null, so Count and the indexer can only work on instances built with
			/// the other constructor.
			/// </summary>
			public TallasAdapter() 
			{ 
			}


		public TallasAdapter (Context context, List<Producto.TallaDto> tallas) 
			{
				itemsTalla = tallas;

				this.context = context; 

				_inflater = LayoutInflater.FromContext (context);
			}

			public override Producto.TallaDto this [int position] 
			{
				get{ return itemsTalla [position]; }
			}

			public override int Count
			{
				get{ return itemsTalla.Count; }
			}

			public override long GetItemId (int position)
			{
				// The row index doubles as the id; size keys are not used here.
				return position;
			}

			/// <summary>
			/// Reuses convertView when given and shows only descTalla, so the placeholder and real
			/// sizes render alike.
			/// </summary>
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				var view = convertView;

				if (view == null)
				{
					view = _inflater.Inflate (Resource.Layout.componente_spinner_detalle_producto, null);
				}

				TextView text = view.FindViewById<TextView> (Resource.Id.tv_sppinner_detalle_producto);
				text.Text = itemsTalla [position].descTalla;
				return view;
			}
		} 

		#endregion

        #region "Adaptador clientes"

        /// <summary>
        ///     This adapter holds the list of clients to choose from.
        /// </summary>
		public class AdapterListaClientes: BaseAdapter<ContactoDto>  
        { 
			/// <summary>
			/// Contacts in display order; index 0 is the user's own entry for EsEstrella users.
			/// </summary>
			private List<ContactoDto> _contactos = new List<ContactoDto>();

			public List<ContactoDto> Contactos
			{
				get { return _contactos; }
				set
				{
					// Example: given contacts named "B" and "A", the result for a star user is
					// [self, "A", "B"]. Setting a null list makes OrderBy throw. Each set rebuilds
					// the self-entry and refreshes the list.
					var lst = value;
					var usuario = AdministradorUsuarios.Instance;
					lst = lst.OrderBy(s => s.Nombre).ToList();
					if (usuario.EsEstrella)
					{
						var con = new ContactoDto();
						var dc = usuario.UsuarioActual.Datos.DatosCliente;
						// The self-entry's name is first name plus paternal surname, with key 0,
						// and it is marked checked.
						con.Nombre = string.Format("{0} {1}", dc.Nombre, dc.ApellidoPaterno);
						con.ClaveContacto = 0;
						con.EstrellaClave = usuario.UsuarioActual.ClaveCliente;
						con.Checked = true;
						lst.Insert(0, con);
					}
					_contactos = lst;
					NotifyDataSetChanged();
				}
			}

			private LayoutInflater _inflater;

			Context context;

			ContactoDto currentContacto;

			public ContactoDto CurrentContacto
			{
				get { return currentContacto; }
				set
				{
					// Changing the selection repaints all rows so only the new one is highlighted.
					currentContacto = value;
					NotifyDataSetChanged();
				}
			}

			/// <summary>
			/// Stored in view.Tag, which needs a Java object, so recycled rows skip the
			/// FindViewById calls.
			/// </summary>
			private class ViewHolder : Java.Lang.Object
			{
				public ImageView ImageView;
				public ImageView Star;
				public TextView Label;
			}

			public AdapterListaClientes() 
			{
			}

			public AdapterListaClientes(Context c, List<ContactoDto> contactos) 
			{
				context = c; 

				_inflater = LayoutInflater.From (context);

				// A null list is replaced before going through the Contactos setter, so sorting
				// and the self-entry still apply.
				if (contactos == null)
				{

					contactos = new List<ContactoDto>();
				}
				Contactos = contactos;

			}

			public override int Count
			{
				get{ return _contactos.Count; }
			}

			public override ContactoDto this [int position] 
			{
				get{ return _contactos [position]; }
			}

			public override long GetItemId (int position)
			{
				return position;
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				ViewHolder holder;
				var view = convertView;
				if (view == null)
				{
					view = _inflater.Inflate(Resource.Layout.item_lista_contactos, parent, false);

				    holder = new ViewHolder();
				    holder.ImageView = view.FindViewById<ImageView>(Resource.Id.cia_image);
					holder.Label = view.FindViewById<TextView>(Resource.Id.label);
				    holder.Star = view.FindViewById<ImageView>(Resource.Id.star);
				    view.Tag = holder;
				}
				else
				{
					holder = (ViewHolder)view.Tag;
				}
					
                // The default picture is set first so a recycled row never keeps the previous
                // contact's photo when this contact has none.
                var image = ImagesUtilities.ImagePath("drawable://" + Resource.Drawable.imagen_usuario);
				ImageLoader.Instance.DisplayImage(image, holder.ImageView);
                var contacto = _contactos[position];
			    holder.Star.Visibility = ViewStates.Gone;
                // The star marks only the self-entry, identified by ClaveContacto 0.
                if (contacto.ClaveContacto == 0)
                {
			        holder.Star.Visibility = ViewStates.Visible;
                }

				holder.Label.Text = contacto.Nombre;

                String fileName = null;
                var fotosContacto = AdministradorContactos.Instance.FotosContactos;
                var fotosEstrella = AdministradorUsuarios.Instance.FotosEstrella;
                // The self-entry's photo is looked up by the user's ClaveCliente in FotosEstrella;
                // other contacts are looked up by their key as a string in FotosContacto, when
                // that map exists.
                if (contacto.ClaveContacto == 0)
                {
                    var usuario = AdministradorUsuarios.Instance;
                    var claveEstrella = usuario.UsuarioActual.ClaveCliente;
                    if (fotosEstrella.ContainsKey(claveEstrella))
                    {
                        fileName = fotosEstrella[claveEstrella];
                    }
                }
                else if (fotosContacto != null)
                {
                    
                    if (fotosContacto.ContainsKey(contacto.ClaveContacto.ToString()))
                    {
                        fileName = fotosContacto[contacto.ClaveContacto.ToString()];
                    }
                }
                Log.Verbose("fotofoto","cla:" + contacto.ClaveContacto.ToString());

                if (fileName != null)
                {
                    // A found photo name is turned into a file URI and replaces the default image.
                    fileName = "file://" + ImagesUtilities.ImagePath(fileName);
                    ImageLoader.Instance.DisplayImage(fileName, holder.ImageView);
                }
                
                // The row matching CurrentContacto gets a grey background; every other row is
                // reset to white, because views are recycled.
                if (CurrentContacto == contacto)
                {
					view.SetBackgroundColor(Color.ParseColor("#FFCCCCCC"));
				}
				else
				{
					view.SetBackgroundColor(Color.White);
				}

				return view;
			}
		} 
        #endregion

       

    }
}

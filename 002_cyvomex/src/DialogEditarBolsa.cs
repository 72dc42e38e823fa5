/*
 * Edits one existing bag entry, a product ordered for a contact, in a full-screen dialog: the user
 * picks a size from a spinner and a quantity, then confirms. Init loads the product for the entry.
 * OnCreateView builds the screen; for products that EsProductoOfertaoSMP flags, InitViews first
 * fetches sizes from the server, and InitListView shows the contact the entry belongs to. On
 * accept, GuardarEnBolsa runs the bag limit checks, then replaces the old entry with one carrying
 * the new size and quantity. Dismissing raises Dismissed with whether the bag changed; product,
 * entry and contact key survive recreation as JSON in the Bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Listener;
using Newtonsoft.Json;

namespace CyvoMex
{
    public class DialogEditarBolsa : AndroidX.Fragment.App.DialogFragment
    {
        new public static String TAG = "DialogEditarBolsa";
        Producto _product;
        ItemProductoPedido _alternativa;
        /// <summary>
        /// Set to true only after GuardarEnBolsa saves successfully, and handed to listeners as
        /// DismissArgs.ShowCounter.
        /// </summary>
        bool showcounter = false;
        long? _claveContacto = null;
        View rootView;
        Spinner _seek;
        TextView _countLabel;
        TextView _label_ultimas_smp;

        Button _buttonAddClient;
        /// <summary>
        /// Quantity shown in _countLabel. It starts at 0 and takes the entry's CantidadSolicitada
        /// through the first CambiarCantidad call in InitViews.
        /// </summary>
        int _count;

        ListView lista_clientes;
        AdapterListaClientes _adapter;
        /// <summary>
        /// Set by the spinner's ItemSelected handler. It stays null until a row is selected, and
        /// GuardarEnBolsa refuses to save while it is null.
        /// </summary>
        Producto.TallaDto tallaSeleccionada;
        public Button btn_aceptar = null;
        public Button btn_cancelar = null;
        /// <summary>
        /// Result of EsProductoOfertaoSMP for the product. When true, InitViews queries sizes
        /// online before filling the spinner.
        /// </summary>
        bool bandera = false;
        Producto prod = null;
        /// <summary>
        /// claveTalla of the selected size. It is -1 before any selection and 0 for the "select a
        /// size" placeholder row, which GuardarEnBolsa rejects.
        /// </summary>
        double _current_size = -1d;
        int previous_count = -1;

        /// <summary>
        /// Payload of Dismissed, carrying the showcounter and previous_count values at the moment
        /// the dialog closes.
        /// </summary>
        public class DismissArgs : EventArgs
        {
            public bool ShowCounter;
            public int PreviousCount;
        }

        public event EventHandler<DismissArgs> Dismissed;

        public DialogEditarBolsa()
        {
        }

        /// <summary>
        /// Opens the dialog for an existing entry. The parameterless constructor is what Android
        /// uses when it recreates the fragment, and in that case OnCreate restores the fields from
        /// the Bundle instead.
        /// </summary>
        public DialogEditarBolsa(ItemProductoPedido alternativa)
        {
            Init(alternativa);
        }

        /// <summary>
        /// Fetches the full product by the entry's ClaveProducto through ObtenerProductoLucene and
        /// keeps the entry's contact key. Both must be set before OnCreateView, which reads
        /// _product at once.
        /// </summary>
        protected void Init(ItemProductoPedido alternativa)
        {
            _alternativa = alternativa;
            _product = AdministradorProductos.Instance.ObtenerProductoLucene(_alternativa.ClaveProducto);
            _claveContacto = _alternativa.ClaveContacto;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;

            // The keys read here must match those written in OnSaveInstanceState.
            if (savedInstanceState != null)
            {
                _product = JsonConvert.DeserializeObject<Producto>(savedInstanceState.GetString("producto"));
                _alternativa = JsonConvert.DeserializeObject<ItemProductoPedido>(savedInstanceState.GetString("alternativa"));
                _claveContacto = savedInstanceState.GetLong("contacto");
            }
        }

        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
            // PreserveReferencesHandling.All writes $id and $ref markers, so an object referenced
            // several times inside the graph is written once and referenced afterwards.
            savedInstanceState.PutString("producto", JsonConvert.SerializeObject(_product, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.All }));
            savedInstanceState.PutString("alternativa", JsonConvert.SerializeObject(_alternativa, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.All }));
            // Value throws if _claveContacto is null, so saving state requires the entry to carry
            // a contact key.
            savedInstanceState.PutLong("contacto", _claveContacto.Value);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Android requires window features to be requested before the content view is set, so
            // this comes before any inflation.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            this.rootView = inflater.Inflate(Resource.Layout.catalogo_detalle_dialog_v1, container, true);

            var model_label = rootView.FindViewById<TextView>(Resource.Id.code_number);
            lista_clientes = rootView.FindViewById<ListView>(Resource.Id.chat_listview);


            // Computed before InitViews, which branches on it.
            bandera = AdministradorProductos.Instance.EsProductoOfertaoSMP(_product);


            // A non-empty Code is shown as its first three characters, a dash and the next four;
            // for example 1234567 becomes 123-4567. Substring requires at least seven characters.
            // An empty Code falls back to Modelo.
            var new_code = "";
            if (!_product.Code.Equals(""))
            {
                new_code = _product.Code;
                new_code = string.Format("{0}-{1}", new_code.Substring(0, 3), new_code.Substring(3, 4));
            }
            else
            {
                new_code = _product.Modelo;
            }
            model_label.Text = new_code;

            // InitViews is async void, so when the product needs an online size query it returns
            // at its first await, and the next calls run before the sizes arrive. DisableViews
            // then hides the add-client button that InitViews wired up.
            InitViews();
            InitListView();
            StyleButtons();
            DisableViews();

            btn_aceptar = rootView.FindViewById<Button>(Resource.Id.btn_aceptarDetalle);
            // The accept handler awaits the save. The cancel handler only dismisses, which leaves
            // the bag untouched.
            btn_aceptar.Click += async delegate
            {
                await GuardarEnBolsa();
            };
            btn_cancelar = rootView.FindViewById<Button>(Resource.Id.btn_cancelarDetalle);
            btn_cancelar.Click += delegate
            {
                Dismiss();
            };


            return rootView;
        }

        /// <summary>
        /// Fills the contact list only for users flagged EsEstrella; for others it leaves _adapter
        /// unset. It inserts a row for the current user with ClaveContacto 0 at the front of the
        /// list returned by ListaContactos, then keeps only the contact whose key equals
        /// _claveContacto. An entry with contact key 0 therefore shows the current user.
        /// </summary>
        protected void InitListView()
        {
            var lista = new List<ContactoDto>();

            if (AdministradorUsuarios.Instance.EsEstrella)
            {
                var x = AdministradorContactos.Instance.ListaContactos;
                var y = AdministradorUsuarios.Instance;
                var z = new ContactoDto();
                var dp = y.UsuarioActual.Datos.DatosCliente;
                z.Nombre = string.Format("{0} {1}", dp.Nombre, dp.ApellidoPaterno);
                z.ClaveContacto = 0;
                z.EstrellaClave = y.UsuarioActual.ClaveCliente;
                x.Insert(0, z);

                var _listaMostrar = x.Where(c => c.ClaveContacto == _claveContacto).ToList();

                if (_listaMostrar.Count > 0 && _listaMostrar[0] != null)
                    lista.Add(_listaMostrar[0]);

                _adapter = new AdapterListaClientes(
                this.Activity,
                lista
                );
                lista_clientes.Adapter = _adapter;


            }
        }

        /// <summary>
        /// Wires the size spinner, the quantity buttons and the add-client button. When bandera is
        /// true, it locks the controls and shows a "consulting sizes" message until ConsultarTallas
        /// answers. Offline, it offers a retry dialog whose accept calls InitViews again.
        /// </summary>
        protected async void InitViews()
        {
            btn_aceptar = rootView.FindViewById<Button>(Resource.Id.btn_aceptarDetalle);
            btn_cancelar = rootView.FindViewById<Button>(Resource.Id.btn_cancelarDetalle);

            var tallasLista = new List<Producto.TallaDto>();
            var seleccionar = new Producto.TallaDto();

            this._buttonAddClient = this.rootView.FindViewById<Button>(Resource.Id.buttonAddClientInCatalog);
            this._seek = this.rootView.FindViewById<Spinner>(Resource.Id.talla_combo1);
            this._label_ultimas_smp = this.rootView.FindViewById<TextView>(Resource.Id.label_ultimas_smp);
            var actividad = (ZalvazoApp.ActividadActual) as CatalogoActivity;
            _label_ultimas_smp.Text = string.Empty;

            if (bandera)
            {
                _label_ultimas_smp.Text = actividad.Resources.GetString(Resource.String.consultando_tallas_para_este_producto);
                _label_ultimas_smp.TextSize = 18;
                this._seek.Enabled = false;
                this._buttonAddClient.Enabled = false;
                btn_aceptar.Enabled = false;
                btn_cancelar.Enabled = false;

                if (ValidateConexionInternet.Validar())
                {
                    try
                    {
                        // The fetched sizes replace the product's own list, so later code and
                        // GuardarEnBolsa use the server's sizes.
                        var result = await AdministradorProductos.Instance.ConsultarTallas(_product);
                        _product.Tallas = result.Tallas;
                        this._seek.Enabled = true;
                        this._buttonAddClient.Enabled = true;
                        if (_product.Tallas.ToList() != null)
                        {
                            _label_ultimas_smp.Text = actividad.Resources.GetString(Resource.String.tallas_para_este_producto);
                            // A single size is shown as is. Otherwise a placeholder with
                            // claveTalla 0 goes first; for example sizes S and M give placeholder,
                            // S, M. The same rule is repeated in the else branch for products that
                            // are not queried.
                            if (_product.Tallas.Count() == 1)
                            {
                                
                                tallasLista = (_product.Tallas.ToList());
                            }
                            else
                            {
                                seleccionar.claveTalla = 0;
                                seleccionar.descTalla = Resources.GetString(Resource.String.talla_catalogo);
                                tallasLista.Add(seleccionar);
                                tallasLista.AddRange(_product.Tallas.ToList());
                            }

                        }
                        else
                        {
                            Dismiss();
                            actividad.MostrarDialogoSoloAceptar(string.Empty, actividad.Resources.GetString(Resource.String.no_hay_tallas_disponibles_para_este_producto), null);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors from the size query are only written to the console. The spinner
                        // and add-client button then stay disabled, and tallasLista stays empty.
                        Console.Write(e.Message);
                        
                    }
                    
                }
                else
                {
                    var titulo = actividad.Resources.GetString(Resource.String.error_conexion_titulo);
                    var mensaje = actividad.Resources.GetString(Resource.String.error_conexion_mensaje_tallas);
                    var mensajeAceptar = actividad.Resources.GetString(Resource.String.aceptar);
                    var mensajeCancelar = actividad.Resources.GetString(Resource.String.error_recibo_cancelar);
                    EventHandler<DialogClickEventArgs> listenerAceptar = (sender, e) =>
                    {
                        InitViews();
                    };
                    EventHandler<DialogClickEventArgs> listenerCancel = (sender, e) =>
                    {
                    };
                    actividad.MostrarDialogoGenerico(titulo, mensaje,
                        listenerAceptar, listenerCancel, null, mensajeAceptar,
                        mensajeCancelar, null);
                }
                // Runs after the query completes, or at once when offline, so the user can always
                // confirm or cancel.
                btn_aceptar.Enabled = true;
                btn_cancelar.Enabled = true;
            }
            else
            {
                if (_product.Tallas.ToList() != null)
                {
                    if (_product.Tallas.Count() == 1)
                    {

                        tallasLista = (_product.Tallas.ToList());
                    }
                    else
                    {
                        seleccionar.claveTalla = 0;
                        seleccionar.descTalla = Resources.GetString(Resource.String.talla_catalogo);
                        tallasLista.Add(seleccionar);
                        tallasLista.AddRange(_product.Tallas.ToList());
                    }
                }
            }
            // The ItemSelected lambda captures the same tallasLista, so e.Position indexes exactly
            // the rows the adapter shows.
            this._seek.Adapter = new DialogAgregarBolsa.TallasAdapter((ZalvazoApp.ActividadActual) as CatalogoActivity, tallasLista);

            this._seek.ItemSelected += (sender, e) =>
            {
                tallaSeleccionada = tallasLista[e.Position];
                _current_size = tallaSeleccionada.claveTalla;
            };

            // i grows only on rows that do not match, so at the first match ind equals that row's
            // index. For example, placeholder, S, M with DescripcionTalla M gives 2. With no
            // match, ind stays 0, the placeholder or the only size.
            if (tallasLista.Count > 0)
            {
                int i = 0, ind = 0;
                var sizeM = _alternativa.DescripcionTalla;
                foreach (var curSize in tallasLista)
                {
                    if (curSize.descTalla == sizeM)
                    {
                        ind = i;
                        continue;
                    }
                    i++;
                }

                _seek.SetSelection(ind);
            }
            else
            {
                _seek.SetSelection(0);
            }


            // Before the client dialog opens, this dialog is registered as
            // DialogElegirAgregarContacto.DialogoActual with TAG as the path, so that dialog can
            // refer back to it.
            this._buttonAddClient.Click += delegate
            {
                var mActivity = this.Activity as CatalogoActivity;
                if (mActivity != null)
                {
                    DialogElegirAgregarContacto.DialogoActual = this;
                    DialogElegirAgregarContacto.IdentificarCamino = TAG;
                    var _dialog = mActivity.ShowDialogCliente(TAG, this);
                }
            };

            _countLabel = this.rootView.FindViewById<TextView>(Resource.Id.numberCountLabel);
            // Starting from _count 0, this sets the quantity to the entry's CantidadSolicitada;
            // for example 3 gives 3. The cap check only blocks increases once _count is already
            // 10, so a stored value above 10 is shown as is, and a value below 1 becomes 1.
            this.CambiarCantidad(_alternativa.CantidadSolicitada);

            var minus = this.rootView.FindViewById<Button>(Resource.Id.numberMinusButton);
            minus.Click += delegate
            {
                this.CambiarCantidad(-1);
            };

            var plus = this.rootView.FindViewById<Button>(Resource.Id.numberPlusButton);
            plus.Click += delegate
            {
                this.CambiarCantidad(1);
            };
        }

        /// <summary>
        /// Clears the activity's dialog_clientes reference and reloads the adapter's contacts from
        /// AdministradorContactos. The Contactos setter redraws the list. Any exception, such as a
        /// missing activity or adapter, is logged instead of thrown.
        /// </summary>
        public void CerrarDialogo()
        {
            try
            {
                var mActivity = this.Activity as CatalogoActivity;
                mActivity.dialog_clientes = null;

                var lista = AdministradorContactos.Instance.ListaContactos;
                _adapter.Contactos = lista;

            }
            catch (Exception e)
            {
                Android.Util.Log.Error("NorvaTor", "Error en CerrarDialogo: " + e.Message);
            }
        }

        public void DisableViews()
        {
            _buttonAddClient.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// n is a step: -1 or 1 from the buttons, or the starting quantity. An increase is ignored
        /// once _count is 10 or more, a decrease always applies, and the result never goes below 1.
        /// For example, 9+1 gives 10, a further 10+1 stays 10, and 1-1 gives 0, which is raised to
        /// 1.
        /// </summary>
        public void CambiarCantidad(int n)
        {
            if (_count >= 10 && n != -1)
            {
                return;
            }

            _count += n;

            if (_count < 1)
            {
                _count = 1;
            }

            _countLabel.Text = string.Format("{0}", _count);
        }

        /// <summary>
        /// Listeners are notified before the base class finishes dismissing, with showcounter
        /// telling whether a save happened.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            if (Dismissed != null) {
                Dismissed(this, new DismissArgs() { ShowCounter = showcounter, PreviousCount = previous_count });
            }
            base.OnDismiss(dialog);
        }

        /// <summary>
        /// Makes the window fill the screen with a transparent background, and clears DimBehind and
        /// the dim amount so the screen behind is not darkened.
        /// </summary>
        public override void OnResume()
        {
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));

            SetStyle((int)DialogFragmentStyle.NoFrame, Android.Resource.Style.Theme);

            var window_params = Dialog.Window.Attributes;
            window_params.Flags &= ~WindowManagerFlags.DimBehind;
            window_params.DimAmount = 0.0f;
            Dialog.Window.Attributes = window_params;

            base.OnResume();
        }

        /// <summary>
        /// Cancels the dialog when the user taps the dialogLeft, dialogRight or dialogBottom areas
        /// of the layout.
        /// </summary>
        private void SetupDismissDialog()
        {
            var left = rootView.FindViewById(Resource.Id.dialogLeft);
            left.Click += delegate
            {
                Dialog.Cancel();
            };

            var right = rootView.FindViewById(Resource.Id.dialogRight);
            right.Click += delegate
            {
                Dialog.Cancel();
            };

            var bottom = rootView.FindViewById(Resource.Id.dialogBottom);
            bottom.Click += delegate
            {
                Dialog.Cancel();
            };
        }

        private void StyleButtons()
        {
            var add = rootView.FindViewById(Resource.Id.buttonAddClientInCatalog);
            add.SetBackgroundResource(Resource.Drawable.btn_azul);

            var accept = rootView.FindViewById(Resource.Id.btn_aceptarDetalle);
            accept.SetBackgroundResource(Resource.Drawable.btn_azul);

            var cancel = rootView.FindViewById(Resource.Id.btn_cancelarDetalle);
            cancel.SetBackgroundResource(Resource.Drawable.btn_azul);
        }

        /// <summary>
        /// Saves the edited entry in several steps. It validates the quantity and size, finds the
        /// entry in ProductosBolsa by contact and product, and writes the new quantity into it. It
        /// then asks ChecarCantidadProductos about the bag total and the per-product units. Only if
        /// neither check asks for a message is the entry replaced and the dialog closed; otherwise
        /// the quantity is restored and a limit message is shown.
        /// </summary>
        private async System.Threading.Tasks.Task GuardarEnBolsa()
        {
            if (_count < 1)
            {
                Toast.MakeText(Application.Context, Resources.GetString(Resource.String.cantidad_mayor_a_uno), ToastLength.Short).Show();
                return;
            }

            // Requires a real size: the placeholder row has claveTalla 0, and no selection leaves
            // tallaSeleccionada null.
            if (tallaSeleccionada != null && _current_size != 0)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                var productos = AdministradorBolsa.Instance.ProductosBolsa;
                // ElementAt(0) throws when no entry matches, so the entry being edited must still
                // be in the bag.
                var pedido = productos
                    .Where(
                        x =>
                            (x.ClaveContacto == _alternativa.ClaveContacto) &&
                            (x.ClaveProducto == _alternativa.ClaveProducto)
                    )
                    .ElementAt(0);
                var cantidadAnterior = pedido.CantidadSolicitada;
                // The entry's quantity is changed before the checks run. The else branch puts
                // cantidadAnterior back when either check reports a limit.
                pedido.CantidadSolicitada = _count; 

                var zona = AdministradorProductos.Instance.ObtenerPreciosPorZona(_product);

                var mostrarMensajeTotalBolsa = await AdministradorBolsa.Instance.ChecarCantidadProductos(EnumTipoCantidadBolsa.TOTAL_ARTICULOS_BOLSA, null, 0, null,
                                _count, 0, null, 0, false);

                // The product code passed here is the second part of _product.Id split on
                // underscores, for example abc_123 gives 123, so Id must contain an underscore.
                var mostrarMensajeProductoUnidades = await AdministradorBolsa.Instance.ChecarCantidadProductos(EnumTipoCantidadBolsa.UNIDADES_POR_PRODUCTO,
                                    _product.Id.Split('_')[1], Convert.ToInt16(_current_size), tallaSeleccionada.descTalla,
                                    _count, (long)_alternativa.ClaveContacto, "RF", decimal.Parse(zona.PrecioConsumidor.ToString()), true);

                if (!mostrarMensajeTotalBolsa && !mostrarMensajeProductoUnidades)
                {
                    // The old entry is removed by its old ClaveTalla and a new one is added with
                    // the selected size. This lets a size change replace the entry instead of
                    // duplicating it, while status, price from the zone and the selected flag
                    // carry over.
                    AdministradorBolsa.Instance.EliminarProducto(_alternativa.ClaveProducto, _alternativa.ClaveTalla,
                       (long)_alternativa.ClaveContacto);
                    AdministradorBolsa.Instance.AgregarProducto(_alternativa.ClaveProducto, Convert.ToInt16(_current_size), tallaSeleccionada.descTalla,
                        _count, (long)_alternativa.ClaveContacto, _alternativa.Estatus, Convert.ToDecimal(zona.PrecioConsumidor), _alternativa.Seleccionado);
                    showcounter = true;
                    await AdministradorBolsa.Instance.ObtenerListaContactosBolsa();
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    Dismiss();
                }
                else
                {
                    pedido.CantidadSolicitada = cantidadAnterior;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    string titulo = ((CatalogoActivity)ZalvazoApp.ActividadActual).GetString(Resource.String.error_recibo_titulo);
                    if (mostrarMensajeTotalBolsa)
                    {
                        // When the parameter is missing or empty, the message falls back to the
                        // literal shown here; the per-product branch below does the same with its
                        // own parameter.
                        string valorCantidadAlternativasBolsa = AdministradorComun.Instance.ObtenerValorDeParametros("CantidadAlternativasBolsa");
                        string CantidadAlternativasBolsa = string.IsNullOrEmpty(valorCantidadAlternativasBolsa) ? "40" : valorCantidadAlternativasBolsa;
                        string mensaje = string.Format(((CatalogoActivity)ZalvazoApp.ActividadActual).GetString(Resource.String.mensaje_unidades_alternativas), CantidadAlternativasBolsa);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje, null);
                    }
                    else if(mostrarMensajeProductoUnidades)
                    {
                        string valorUnidadesXAlternativa = AdministradorComun.Instance.ObtenerValorDeParametros("UnidadesXAlternativa");
                        string UnidadesXAlternativa = string.IsNullOrEmpty(valorUnidadesXAlternativa) ? "10" : valorUnidadesXAlternativa;
                        string mensaje = string.Format(((CatalogoActivity)ZalvazoApp.ActividadActual).GetString(Resource.String.mensaje_unidades_alternativas_producto), UnidadesXAlternativa);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje, null);

                    }
                }
            }
            else
            {
                Toast.MakeText(Application.Context, Resources.GetString(Resource.String.selecciona_talla), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// ListView adapter for ContactoDto rows. Assigning Contactos or CurrentContacto calls
        /// NotifyDataSetChanged, so the list redraws on either change.
        /// </summary>
        public class AdapterListaClientes : BaseAdapter<ContactoDto>
        {
            private LayoutInflater _inflater;
            private List<ContactoDto> _contactos = new List<ContactoDto>();

            public AdapterListaClientes()
            {
            }

            public List<ContactoDto> Contactos
            {
                get
                {
                    return _contactos;
                }

                set
                {
                    _contactos = value;
                    NotifyDataSetChanged();
                }
            }

            Context context;
            ContactoDto currentContacto;

            public ContactoDto CurrentContacto
            {
                get
                {
                    return this.currentContacto;
                }

                set
                {
                    this.currentContacto = value;
                    this.NotifyDataSetChanged();
                }
            }

            public AdapterListaClientes(Context c, List<ContactoDto> contactos)
                : base()
            {
                context = c;
                _inflater = LayoutInflater.From(context);
                // A null list is replaced with an empty one, so Count and the indexer never
                // dereference null.
                if (contactos == null)
                {
                    contactos = new List<ContactoDto>();
                }

                _contactos = contactos;
            }


            public override int Count
            {
                get { return _contactos.Count; }
            }

            public override ContactoDto this[int position]
            {
                get { return _contactos[position]; }
            }

            /// <summary>
            /// Ids are just positions, so they are not stable across changes to the list.
            /// </summary>
            public override long GetItemId(int position)
            {
                return position;
            }

            /// <summary>
            /// Uses a view holder stored in view.Tag, so only new rows are inflated and searched
            /// for their child views. Rows with ClaveContacto 0 stand for the current user: they
            /// show the star, and their photo is looked up in FotosEstrella by the user's
            /// ClaveCliente. Other rows look up FotosContactos by the contact key as a string. A
            /// row is highlighted grey when it is == CurrentContacto.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ViewHolder viewHolder;
                View view = convertView;

                if (view == null)
                {
                    view = _inflater.Inflate(Resource.Layout.cliente_list_item, parent, false);
                    viewHolder = new ViewHolder();
                    viewHolder.ImageView = view.FindViewById<ImageView>(Resource.Id.imageViewContactoItem);
                    viewHolder.Label = view.FindViewById<TextView>(Resource.Id.labelClienteItem);
                    viewHolder.Estrella = view.FindViewById<ImageView>(Resource.Id.imageViewEstrella);
                    view.Tag = viewHolder;
                }
                else
                {
                    viewHolder = (ViewHolder)view.Tag;
                }

                ContactoDto contacto = _contactos[position];

                // Reset on every bind, because a reused row may still show the star from the
                // contact it displayed before.
                viewHolder.Estrella.Visibility = ViewStates.Gone;
                if (contacto.ClaveContacto == 0)
                {
                    viewHolder.Estrella.Visibility = ViewStates.Visible;
                }

                viewHolder.Label.Text = contacto.Nombre;
                string imagen_path = null;
                var fotosContactos = AdministradorContactos.Instance.FotosContactos;
                var fotosEstrella = AdministradorUsuarios.Instance.FotosEstrella;
                if (contacto.ClaveContacto == 0)
                {
                    var administrador_usuarios = AdministradorUsuarios.Instance;
                    var clave_cliente = administrador_usuarios.UsuarioActual.ClaveCliente;
                    if (fotosEstrella.ContainsKey(clave_cliente))
                    {
                        imagen_path = fotosEstrella[clave_cliente];
                    }
                }
                else
                {
                    if (fotosContactos.ContainsKey(contacto.ClaveContacto.ToString()))
                    {
                        imagen_path = fotosContactos[contacto.ClaveContacto.ToString()];
                    }
                }

                DisplayImageOptions options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.btn_foto_cliente, false);
                imagen_path = "file://" + ImagesUtilities.ImagePath(imagen_path);
                ImageLoader.Instance.DisplayImage(imagen_path, viewHolder.ImageView, options, new ImagesUtilities.LoadListener());
                if (CurrentContacto == contacto) 
                {
                    view.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFCCCCCC"));
                }
                else 
                {
                    view.SetBackgroundColor(Android.Graphics.Color.White);
                }

                return view;
            }

            /// <summary>
            /// Derives from Java.Lang.Object because View.Tag in Xamarin.Android only holds Java
            /// objects.
            /// </summary>
            private class ViewHolder : Java.Lang.Object
            {
                public ImageView ImageView;
                public TextView Label;
                public ImageView Estrella;
            }
        }

    }
}

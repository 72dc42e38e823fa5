#pragma warning disable 1591

namespace CyvoMex
{
	public partial class Resource
	{
		
		public partial class Id
		{
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Integer
		{
			
			// aapt resource value: 0x7f090000
			public const int abc_config_activityDefaultDur = 2131427328;
			
			// aapt resource value: 0x7f090001
			public const int abc_config_activityShortDur = 2131427329;
			
			// aapt resource value: 0x7f090002
			public const int app_bar_elevation_anim_duration = 2131427330;
			
			// aapt resource value: 0x7f090003
			public const int bottom_sheet_slide_duration = 2131427331;
			
			// aapt resource value: 0x7f090004
			public const int cancel_button_image_alpha = 2131427332;
			
			// aapt resource value: 0x7f090005
			public const int config_tooltipAnimTime = 2131427333;
			
			// aapt resource value: 0x7f090006
			public const int default_circle_indicator_orientation = 2131427334;
			
			// aapt resource value: 0x7f090007
			public const int default_title_indicator_footer_indicator_style = 2131427335;
			
			// aapt resource value: 0x7f090008
			public const int default_title_indicator_line_position = 2131427336;
			
			// aapt resource value: 0x7f090009
			public const int default_underline_indicator_fade_delay = 2131427337;
			
			// aapt resource value: 0x7f09000a
			public const int default_underline_indicator_fade_length = 2131427338;
			
			// aapt resource value: 0x7f09000b
			public const int design_snackbar_text_max_lines = 2131427339;
			
			// aapt resource value: 0x7f09000c
			public const int design_tab_indicator_anim_duration_ms = 2131427340;
			
			// aapt resource value: 0x7f09000d
			public const int google_play_services_version = 2131427341;
			
			// aapt resource value: 0x7f09000e
			public const int hide_password_duration = 2131427342;
			
			// aapt resource value: 0x7f09000f
			public const int monto_oxxo = 2131427343;
			
			// aapt resource value: 0x7f090010
			public const int mtrl_btn_anim_delay_ms = 2131427344;
			
			// aapt resource value: 0x7f090011
			public const int mtrl_btn_anim_duration_ms = 2131427345;
			
			// aapt resource value: 0x7f090012
			public const int mtrl_chip_anim_duration = 2131427346;
			
			// aapt resource value: 0x7f090013
			public const int mtrl_tab_indicator_anim_duration_ms = 2131427347;
			
			// aapt resource value: 0x7f090014
			public const int show_password_duration = 2131427348;
			
			// aapt resource value: 0x7f090015
			public const int status_bar_notification_info_maxnum = 2131427349;
			
			// aapt resource value: 0x7f090016
			public const int swing_anim_time = 2131427350;
			
			// aapt resource value: 0x7f090017
			public const int viewfinder_border_length = 2131427351;
			
			// aapt resource value: 0x7f090018
			public const int viewfinder_border_width = 2131427352;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
		
		public partial class Interpolator
		{
			
			// aapt resource value: 0x7f0c0000
			public const int btn_checkbox_checked_mtrl_animation_interpolator_0 = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int btn_checkbox_checked_mtrl_animation_interpolator_1 = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_0 = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_1 = 2131492867;
			
			// aapt resource value: 0x7f0c0004
			public const int btn_radio_to_off_mtrl_animation_interpolator_0 = 2131492868;
			
			// aapt resource value: 0x7f0c0005
			public const int btn_radio_to_on_mtrl_animation_interpolator_0 = 2131492869;
			
			// aapt resource value: 0x7f0c0006
			public const int fast_out_slow_in = 2131492870;
			
			// aapt resource value: 0x7f0c0007
			public const int mtrl_fast_out_linear_in = 2131492871;
			
			// aapt resource value: 0x7f0c0008
			public const int mtrl_fast_out_slow_in = 2131492872;
			
			// aapt resource value: 0x7f0c0009
			public const int mtrl_linear = 2131492873;
			
			// aapt resource value: 0x7f0c000a
			public const int mtrl_linear_out_slow_in = 2131492874;
			
			static Interpolator()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f0f0000
			public const int abc_action_bar_title_item = 2131558400;
			
			// aapt resource value: 0x7f0f0001
			public const int abc_action_bar_up_container = 2131558401;
			
			// aapt resource value: 0x7f0f0002
			public const int abc_action_menu_item_layout = 2131558402;
			
			// aapt resource value: 0x7f0f0003
			public const int abc_action_menu_layout = 2131558403;
			
			// aapt resource value: 0x7f0f0004
			public const int abc_action_mode_bar = 2131558404;
			
			// aapt resource value: 0x7f0f0005
			public const int abc_action_mode_close_item_material = 2131558405;
			
			// aapt resource value: 0x7f0f0006
			public const int abc_activity_chooser_view = 2131558406;
			
			// aapt resource value: 0x7f0f0007
			public const int abc_activity_chooser_view_list_item = 2131558407;
			
			// aapt resource value: 0x7f0f0008
			public const int abc_alert_dialog_button_bar_material = 2131558408;
			
			// aapt resource value: 0x7f0f0009
			public const int abc_alert_dialog_material = 2131558409;
			
			// aapt resource value: 0x7f0f000a
			public const int abc_alert_dialog_title_material = 2131558410;
			
			// aapt resource value: 0x7f0f000b
			public const int abc_cascading_menu_item_layout = 2131558411;
			
			// aapt resource value: 0x7f0f000c
			public const int abc_dialog_title_material = 2131558412;
			
			// aapt resource value: 0x7f0f000d
			public const int abc_expanded_menu_layout = 2131558413;
			
			// aapt resource value: 0x7f0f000e
			public const int abc_list_menu_item_checkbox = 2131558414;
			
			// aapt resource value: 0x7f0f000f
			public const int abc_list_menu_item_icon = 2131558415;
			
			// aapt resource value: 0x7f0f0010
			public const int abc_list_menu_item_layout = 2131558416;
			
			// aapt resource value: 0x7f0f0011
			public const int abc_list_menu_item_radio = 2131558417;
			
			// aapt resource value: 0x7f0f0012
			public const int abc_popup_menu_header_item_layout = 2131558418;
			
			// aapt resource value: 0x7f0f0013
			public const int abc_popup_menu_item_layout = 2131558419;
			
			// aapt resource value: 0x7f0f0014
			public const int abc_screen_content_include = 2131558420;
			
			// aapt resource value: 0x7f0f0015
			public const int abc_screen_simple = 2131558421;
			
			// aapt resource value: 0x7f0f0016
			public const int abc_screen_simple_overlay_action_mode = 2131558422;
			
			// aapt resource value: 0x7f0f0017
			public const int abc_screen_toolbar = 2131558423;
			
			// aapt resource value: 0x7f0f0018
			public const int abc_search_dropdown_item_icons_2line = 2131558424;
			
			// aapt resource value: 0x7f0f0019
			public const int abc_search_view = 2131558425;
			
			// aapt resource value: 0x7f0f001a
			public const int abc_select_dialog_material = 2131558426;
			
			// aapt resource value: 0x7f0f001b
			public const int abc_tooltip = 2131558427;
			
			// aapt resource value: 0x7f0f001c
			public const int ActionBarWithTitle = 2131558428;
			
			// aapt resource value: 0x7f0f001d
			public const int ActivityDetalleProductoLayout = 2131558429;
			
			// aapt resource value: 0x7f0f001e
			public const int AdapterViewPop = 2131558430;
			
			// aapt resource value: 0x7f0f001f
			public const int badge_layout = 2131558431;
			
			// aapt resource value: 0x7f0f0020
			public const int badgeLayoutCheck = 2131558432;
			
			// aapt resource value: 0x7f0f0021
			public const int badgeLayoutClock = 2131558433;
			
			// aapt resource value: 0x7f0f0022
			public const int badgeLayoutDelete = 2131558434;
			
			// aapt resource value: 0x7f0f0023
			public const int BannerActivity = 2131558435;
			
			// aapt resource value: 0x7f0f0024
			public const int BeneficiosLayout = 2131558436;
			
			// aapt resource value: 0x7f0f0025
			public const int BeneficiosMain = 2131558437;
			
			// aapt resource value: 0x7f0f0026
			public const int bolsa_productos_item = 2131558438;
			
			// aapt resource value: 0x7f0f0027
			public const int boton_agregar_cliente = 2131558439;
			
			// aapt resource value: 0x7f0f0028
			public const int browser_actions_context_menu_page = 2131558440;
			
			// aapt resource value: 0x7f0f0029
			public const int browser_actions_context_menu_row = 2131558441;
			
			// aapt resource value: 0x7f0f002a
			public const int CardViewBolsaCompras = 2131558442;
			
			// aapt resource value: 0x7f0f002b
			public const int CardViewCatalogo = 2131558443;
			
			// aapt resource value: 0x7f0f002c
			public const int CardViewProductoCarrusel = 2131558444;
			
			// aapt resource value: 0x7f0f002d
			public const int CardViewProductoGridBig = 2131558445;
			
			// aapt resource value: 0x7f0f002e
			public const int CardViewProductoGridSmall = 2131558446;
			
			// aapt resource value: 0x7f0f002f
			public const int CardViewProductoLista = 2131558447;
			
			// aapt resource value: 0x7f0f0030
			public const int CatalogoActivity = 2131558448;
			
			// aapt resource value: 0x7f0f0031
			public const int cliente_item = 2131558449;
			
			// aapt resource value: 0x7f0f0032
			public const int ConfirmarPedidoBusquedaNodisponible = 2131558450;
			
			// aapt resource value: 0x7f0f0033
			public const int ConfirmarPedidoReservados = 2131558451;
			
			// aapt resource value: 0x7f0f0034
			public const int ConsultaSaldosDetalle = 2131558452;
			
			// aapt resource value: 0x7f0f0035
			public const int ContenidoImagenZoom = 2131558453;
			
			// aapt resource value: 0x7f0f0036
			public const int content_main = 2131558454;
			
			// aapt resource value: 0x7f0f0037
			public const int custom_dialog = 2131558455;
			
			// aapt resource value: 0x7f0f0038
			public const int custom_item_mapa = 2131558456;
			
			// aapt resource value: 0x7f0f0039
			public const int DataListItem = 2131558457;
			
			// aapt resource value: 0x7f0f003a
			public const int descuento_layout = 2131558458;
			
			// aapt resource value: 0x7f0f003b
			public const int descuentosWeb_layout = 2131558459;
			
			// aapt resource value: 0x7f0f003c
			public const int design_bottom_navigation_item = 2131558460;
			
			// aapt resource value: 0x7f0f003d
			public const int design_bottom_sheet_dialog = 2131558461;
			
			// aapt resource value: 0x7f0f003e
			public const int design_layout_snackbar = 2131558462;
			
			// aapt resource value: 0x7f0f003f
			public const int design_layout_snackbar_include = 2131558463;
			
			// aapt resource value: 0x7f0f0040
			public const int design_layout_tab_icon = 2131558464;
			
			// aapt resource value: 0x7f0f0041
			public const int design_layout_tab_text = 2131558465;
			
			// aapt resource value: 0x7f0f0042
			public const int design_menu_item_action_area = 2131558466;
			
			// aapt resource value: 0x7f0f0043
			public const int design_navigation_item = 2131558467;
			
			// aapt resource value: 0x7f0f0044
			public const int design_navigation_item_header = 2131558468;
			
			// aapt resource value: 0x7f0f0045
			public const int design_navigation_item_separator = 2131558469;
			
			// aapt resource value: 0x7f0f0046
			public const int design_navigation_item_subheader = 2131558470;
			
			// aapt resource value: 0x7f0f0047
			public const int design_navigation_menu = 2131558471;
			
			// aapt resource value: 0x7f0f0048
			public const int design_navigation_menu_item = 2131558472;
			
			// aapt resource value: 0x7f0f0049
			public const int design_text_input_password_icon = 2131558473;
			
			// aapt resource value: 0x7f0f004a
			public const int DialgoCounter = 2131558474;
			
			// aapt resource value: 0x7f0f004b
			public const int DialogActualizarMetodoEntrega = 2131558475;
			
			// aapt resource value: 0x7f0f004c
			public const int DialogGuiasEmbarque = 2131558476;
			
			// aapt resource value: 0x7f0f004d
			public const int DialogoAgregarCliente = 2131558477;
			
			// aapt resource value: 0x7f0f004e
			public const int DialogoCarouselDevolucion = 2131558478;
			
			// aapt resource value: 0x7f0f004f
			public const int DialogoClientes = 2131558479;
			
			// aapt resource value: 0x7f0f0050
			public const int DialogoConfirmarDevolucion = 2131558480;
			
			// aapt resource value: 0x7f0f0051
			public const int DialogoFechasPago = 2131558481;
			
			// aapt resource value: 0x7f0f0052
			public const int DialogoPagoSeguro1 = 2131558482;
			
			// aapt resource value: 0x7f0f0053
			public const int DialogoPagoSeguro2 = 2131558483;
			
			// aapt resource value: 0x7f0f0054
			public const int DialogoProductoVistas = 2131558484;
			
			// aapt resource value: 0x7f0f0055
			public const int DialogoZoomImagen = 2131558485;
			
			// aapt resource value: 0x7f0f0056
			public const int DialogSelectAll = 2131558486;
			
			// aapt resource value: 0x7f0f0057
			public const int DialogSelectFormaPago = 2131558487;
			
			// aapt resource value: 0x7f0f0058
			public const int DialogSelectMetodoEntrega = 2131558488;
			
			// aapt resource value: 0x7f0f0059
			public const int DialogSelectPaqueteria = 2131558489;
			
			// aapt resource value: 0x7f0f005a
			public const int DialogSelectSucursalOcurre = 2131558490;
			
			// aapt resource value: 0x7f0f005b
			public const int DialogSelectUDN = 2131558491;
			
			// aapt resource value: 0x7f0f005c
			public const int dialogVolanaCode = 2131558492;
			
			// aapt resource value: 0x7f0f005d
			public const int DrawerLayoutActivity = 2131558493;
			
			// aapt resource value: 0x7f0f005e
			public const int fragment_dialog_progress = 2131558494;
			
			// aapt resource value: 0x7f0f005f
			public const int fragment_opciones_pago_credito = 2131558495;
			
			// aapt resource value: 0x7f0f0060
			public const int fragment_producto_agregar_contacto = 2131558496;
			
			// aapt resource value: 0x7f0f0061
			public const int FragmentAfiliacionDatoPersonal = 2131558497;
			
			// aapt resource value: 0x7f0f0062
			public const int FragmentAfiliacionDireccion = 2131558498;
			
			// aapt resource value: 0x7f0f0063
			public const int FragmentAfiliacionPrincipal = 2131558499;
			
			// aapt resource value: 0x7f0f0064
			public const int FragmentAfiliacionSucursal = 2131558500;
			
			// aapt resource value: 0x7f0f0065
			public const int FragmentBolsaCompra = 2131558501;
			
			// aapt resource value: 0x7f0f0066
			public const int FragmentClickCollect = 2131558502;
			
			// aapt resource value: 0x7f0f0067
			public const int FragmentClientes = 2131558503;
			
			// aapt resource value: 0x7f0f0068
			public const int FragmentComprasGrafico = 2131558504;
			
			// aapt resource value: 0x7f0f0069
			public const int FragmentComprasMensuales = 2131558505;
			
			// aapt resource value: 0x7f0f006a
			public const int FragmentConfiguracion = 2131558506;
			
			// aapt resource value: 0x7f0f006b
			public const int FragmentConfirmarPedido = 2131558507;
			
			// aapt resource value: 0x7f0f006c
			public const int FragmentConfirmarPedido2 = 2131558508;
			
			// aapt resource value: 0x7f0f006d
			public const int FragmentDetallesRecordatorio = 2131558509;
			
			// aapt resource value: 0x7f0f006e
			public const int FragmentDevoluciones = 2131558510;
			
			// aapt resource value: 0x7f0f006f
			public const int FragmentDireccionCliente = 2131558511;
			
			// aapt resource value: 0x7f0f0070
			public const int FragmentEditProduct = 2131558512;
			
			// aapt resource value: 0x7f0f0071
			public const int FragmentEliminarCuenta = 2131558513;
			
			// aapt resource value: 0x7f0f0072
			public const int FragmentGuiasPedido = 2131558514;
			
			// aapt resource value: 0x7f0f0073
			public const int FragmentListaCargo = 2131558515;
			
			// aapt resource value: 0x7f0f0074
			public const int FragmentListaCatalogos = 2131558516;
			
			// aapt resource value: 0x7f0f0075
			public const int FragmentListaCatalogov2 = 2131558517;
			
			// aapt resource value: 0x7f0f0076
			public const int FragmentListaClientes = 2131558518;
			
			// aapt resource value: 0x7f0f0077
			public const int FragmentListadoProductoAEntregar = 2131558519;
			
			// aapt resource value: 0x7f0f0078
			public const int FragmentListadoRecordatorios = 2131558520;
			
			// aapt resource value: 0x7f0f0079
			public const int FragmentListadoVentas = 2131558521;
			
			// aapt resource value: 0x7f0f007a
			public const int FragmentListaNotificaciones = 2131558522;
			
			// aapt resource value: 0x7f0f007b
			public const int FragmentListaPedido = 2131558523;
			
			// aapt resource value: 0x7f0f007c
			public const int FragmentListaProductos = 2131558524;
			
			// aapt resource value: 0x7f0f007d
			public const int FragmentListaSucursales = 2131558525;
			
			// aapt resource value: 0x7f0f007e
			public const int FragmentManagementRegistros = 2131558526;
			
			// aapt resource value: 0x7f0f007f
			public const int FragmentMapasSucursales = 2131558527;
			
			// aapt resource value: 0x7f0f0080
			public const int FragmentoConsultaCompras = 2131558528;
			
			// aapt resource value: 0x7f0f0081
			public const int FragmentoConsultas = 2131558529;
			
			// aapt resource value: 0x7f0f0082
			public const int FragmentoConsultaSaldosDetalle = 2131558530;
			
			// aapt resource value: 0x7f0f0083
			public const int FragmentoConsusltaSaldos = 2131558531;
			
			// aapt resource value: 0x7f0f0084
			public const int FragmentoMapa = 2131558532;
			
			// aapt resource value: 0x7f0f0085
			public const int FragmentOperacionesClientes = 2131558533;
			
			// aapt resource value: 0x7f0f0086
			public const int FragmentPerfilNuevo = 2131558534;
			
			// aapt resource value: 0x7f0f0087
			public const int FragmentProductos = 2131558535;
			
			// aapt resource value: 0x7f0f0088
			public const int FragmentSeleccionSucursalPickUp = 2131558536;
			
			// aapt resource value: 0x7f0f0089
			public const int FragmentSucursalDetalleMapa = 2131558537;
			
			// aapt resource value: 0x7f0f008a
			public const int FragmentSucursales = 2131558538;
			
			// aapt resource value: 0x7f0f008b
			public const int FragmentTipSucursal = 2131558539;
			
			// aapt resource value: 0x7f0f008c
			public const int FragmnetWebView = 2131558540;
			
			// aapt resource value: 0x7f0f008d
			public const int GridItemBig = 2131558541;
			
			// aapt resource value: 0x7f0f008e
			public const int GridItemBigTablet = 2131558542;
			
			// aapt resource value: 0x7f0f008f
			public const int header = 2131558543;
			
			// aapt resource value: 0x7f0f0090
			public const int header_sucursal = 2131558544;
			
			// aapt resource value: 0x7f0f0091
			public const int HeaderList = 2131558545;
			
			// aapt resource value: 0x7f0f0092
			public const int ImageWidgetCarousel = 2131558546;
			
			// aapt resource value: 0x7f0f0093
			public const int item_bolsa_cliente_layout = 2131558547;
			
			// aapt resource value: 0x7f0f0094
			public const int item_bolsa_confirmar = 2131558548;
			
			// aapt resource value: 0x7f0f0095
			public const int item_categoria = 2131558549;
			
			// aapt resource value: 0x7f0f0096
			public const int item_cliente = 2131558550;
			
			// aapt resource value: 0x7f0f0097
			public const int item_cliente_bolsa = 2131558551;
			
			// aapt resource value: 0x7f0f0098
			public const int item_compra_detalle = 2131558552;
			
			// aapt resource value: 0x7f0f0099
			public const int item_confirmar_cliente = 2131558553;
			
			// aapt resource value: 0x7f0f009a
			public const int item_confirmar_producto = 2131558554;
			
			// aapt resource value: 0x7f0f009b
			public const int Item_Cupon = 2131558555;
			
			// aapt resource value: 0x7f0f009c
			public const int item_detalle_pedido = 2131558556;
			
			// aapt resource value: 0x7f0f009d
			public const int item_folio_list = 2131558557;
			
			// aapt resource value: 0x7f0f009e
			public const int Item_FormaPago = 2131558558;
			
			// aapt resource value: 0x7f0f009f
			public const int item_guias_list = 2131558559;
			
			// aapt resource value: 0x7f0f00a0
			public const int item_layout_changer = 2131558560;
			
			// aapt resource value: 0x7f0f00a1
			public const int item_list_recordatorio = 2131558561;
			
			// aapt resource value: 0x7f0f00a2
			public const int item_lista_compra_grafico = 2131558562;
			
			// aapt resource value: 0x7f0f00a3
			public const int item_lista_deseos = 2131558563;
			
			// aapt resource value: 0x7f0f00a4
			public const int item_lista_notificaciones = 2131558564;
			
			// aapt resource value: 0x7f0f00a5
			public const int item_lista_productos_entregar = 2131558565;
			
			// aapt resource value: 0x7f0f00a6
			public const int item_lista_registros_ventas = 2131558566;
			
			// aapt resource value: 0x7f0f00a7
			public const int item_producto_bolsa = 2131558567;
			
			// aapt resource value: 0x7f0f00a8
			public const int item_promo = 2131558568;
			
			// aapt resource value: 0x7f0f00a9
			public const int item_sucursal = 2131558569;
			
			// aapt resource value: 0x7f0f00aa
			public const int item_sucursal_ocurre_list = 2131558570;
			
			// aapt resource value: 0x7f0f00ab
			public const int item_udn_list = 2131558571;
			
			// aapt resource value: 0x7f0f00ac
			public const int ItemBanner = 2131558572;
			
			// aapt resource value: 0x7f0f00ad
			public const int ItemCaruselProductos = 2131558573;
			
			// aapt resource value: 0x7f0f00ae
			public const int ItemCatalogo = 2131558574;
			
			// aapt resource value: 0x7f0f00af
			public const int ItemDataMenu = 2131558575;
			
			// aapt resource value: 0x7f0f00b0
			public const int ItemDataMenuLevels = 2131558576;
			
			// aapt resource value: 0x7f0f00b1
			public const int itemGridDeseos = 2131558577;
			
			// aapt resource value: 0x7f0f00b2
			public const int ItemHeaderBanner = 2131558578;
			
			// aapt resource value: 0x7f0f00b3
			public const int itemIndicator = 2131558579;
			
			// aapt resource value: 0x7f0f00b4
			public const int ItemLast = 2131558580;
			
			// aapt resource value: 0x7f0f00b5
			public const int ItemListaCargo = 2131558581;
			
			// aapt resource value: 0x7f0f00b6
			public const int ItemListaCompra = 2131558582;
			
			// aapt resource value: 0x7f0f00b7
			public const int ItemListaDetalle = 2131558583;
			
			// aapt resource value: 0x7f0f00b8
			public const int ItemListaDetalleSaldo = 2131558584;
			
			// aapt resource value: 0x7f0f00b9
			public const int ItemListaPedidos = 2131558585;
			
			// aapt resource value: 0x7f0f00ba
			public const int ItemListaSaldo = 2131558586;
			
			// aapt resource value: 0x7f0f00bb
			public const int ItemSpinner = 2131558587;
			
			// aapt resource value: 0x7f0f00bc
			public const int ItemSpinnerAutoComplete = 2131558588;
			
			// aapt resource value: 0x7f0f00bd
			public const int ItemSubCategoria = 2131558589;
			
			// aapt resource value: 0x7f0f00be
			public const int ItemTalla = 2131558590;
			
			// aapt resource value: 0x7f0f00c0
			public const int Layout_app_dialogo_descuento = 2131558592;
			
			// aapt resource value: 0x7f0f00bf
			public const int LanguageConfig = 2131558591;
			
			// aapt resource value: 0x7f0f00c1
			public const int Layout_Detalle_Promociones = 2131558593;
			
			// aapt resource value: 0x7f0f00c2
			public const int Layout_Dialogo_Existente = 2131558594;
			
			// aapt resource value: 0x7f0f00c3
			public const int Layout_Dialogo_Voz = 2131558595;
			
			// aapt resource value: 0x7f0f00c4
			public const int Layout_fecha_autenticacion = 2131558596;
			
			// aapt resource value: 0x7f0f00c5
			public const int Layout_Fragment_Oxxo_Pay = 2131558597;
			
			// aapt resource value: 0x7f0f00c6
			public const int Layout_Fragment_Producto_Similar = 2131558598;
			
			// aapt resource value: 0x7f0f00c7
			public const int Layout_Item_Boton_Talla = 2131558599;
			
			// aapt resource value: 0x7f0f00c8
			public const int Layout_Item_Code_Promocion = 2131558600;
			
			// aapt resource value: 0x7f0f00c9
			public const int Layout_Item_Detalle_Promo = 2131558601;
			
			// aapt resource value: 0x7f0f00ca
			public const int Layout_Item_Embarcados = 2131558602;
			
			// aapt resource value: 0x7f0f00cb
			public const int Layout_Item_Estatus_Pedido = 2131558603;
			
			// aapt resource value: 0x7f0f00cc
			public const int Layout_Item_Existente = 2131558604;
			
			// aapt resource value: 0x7f0f00cd
			public const int layout_item_opcion_pago_credito = 2131558605;
			
			// aapt resource value: 0x7f0f00ce
			public const int Layout_Item_Oxxo_Seguimiento = 2131558606;
			
			// aapt resource value: 0x7f0f00cf
			public const int Layout_item_producto_bolsa = 2131558607;
			
			// aapt resource value: 0x7f0f00d0
			public const int Layout_item_producto_pedido = 2131558608;
			
			// aapt resource value: 0x7f0f00d1
			public const int Layout_Item_Producto_Pedido_Busqueda = 2131558609;
			
			// aapt resource value: 0x7f0f00d2
			public const int Layout_item_producto_seguimiento = 2131558610;
			
			// aapt resource value: 0x7f0f00d3
			public const int Layout_Item_Producto_Similar = 2131558611;
			
			// aapt resource value: 0x7f0f00d4
			public const int Layout_Item_Reservados_Header = 2131558612;
			
			// aapt resource value: 0x7f0f00d5
			public const int Layout_Line_Steps = 2131558613;
			
			// aapt resource value: 0x7f0f00d6
			public const int Layout_New_Banners = 2131558614;
			
			// aapt resource value: 0x7f0f00d7
			public const int Layout_Promocion = 2131558615;
			
			// aapt resource value: 0x7f0f00d8
			public const int Layout_Promociones = 2131558616;
			
			// aapt resource value: 0x7f0f00d9
			public const int Layout_spinner_item_sucursal = 2131558617;
			
			// aapt resource value: 0x7f0f00da
			public const int LayoutAdapterListaContactos = 2131558618;
			
			// aapt resource value: 0x7f0f00db
			public const int LayoutBienvenida = 2131558619;
			
			// aapt resource value: 0x7f0f00dc
			public const int LayoutConfirmarMetodoEntrega = 2131558620;
			
			// aapt resource value: 0x7f0f00dd
			public const int LayoutConsultasGeneralesEstrella = 2131558621;
			
			// aapt resource value: 0x7f0f00de
			public const int LayoutDialogoAlternativasExistentes = 2131558622;
			
			// aapt resource value: 0x7f0f00df
			public const int LayoutDialogoCalificar = 2131558623;
			
			// aapt resource value: 0x7f0f00e0
			public const int LayoutDialogoDireccion = 2131558624;
			
			// aapt resource value: 0x7f0f00e1
			public const int LayoutDialogoFinalDevolucion = 2131558625;
			
			// aapt resource value: 0x7f0f00e2
			public const int LayoutDialogoListaContactos = 2131558626;
			
			// aapt resource value: 0x7f0f00e3
			public const int LayoutDialogoMotivoDevolucion = 2131558627;
			
			// aapt resource value: 0x7f0f00e4
			public const int LayoutDialogoPoliticasDevolucion = 2131558628;
			
			// aapt resource value: 0x7f0f00e5
			public const int LayoutLogin = 2131558629;
			
			// aapt resource value: 0x7f0f00e6
			public const int LayoutLoginCorreo = 2131558630;
			
			// aapt resource value: 0x7f0f00e7
			public const int LayoutLoginNumero = 2131558631;
			
			// aapt resource value: 0x7f0f00e8
			public const int LayoutLoginPrincipal = 2131558632;
			
			// aapt resource value: 0x7f0f00e9
			public const int LayoutOpcionesPago = 2131558633;
			
			// aapt resource value: 0x7f0f00ea
			public const int LayoutPerfil = 2131558634;
			
			// aapt resource value: 0x7f0f00eb
			public const int LayoutProgramaDetalle = 2131558635;
			
			// aapt resource value: 0x7f0f00ec
			public const int LayoutProgramaStellarDosPrincipal = 2131558636;
			
			// aapt resource value: 0x7f0f00ed
			public const int LayoutProgramaStellarOpcionesPrincipal = 2131558637;
			
			// aapt resource value: 0x7f0f00ee
			public const int LayoutProgramaStellarUnoPrincipal = 2131558638;
			
			// aapt resource value: 0x7f0f00ef
			public const int LayoutSeleccionMetodoEntrega = 2131558639;
			
			// aapt resource value: 0x7f0f00f0
			public const int Limpio = 2131558640;
			
			// aapt resource value: 0x7f0f00f1
			public const int ListaDeseos = 2131558641;
			
			// aapt resource value: 0x7f0f00f2
			public const int ListBorder = 2131558642;
			
			// aapt resource value: 0x7f0f00f3
			public const int ListGroup = 2131558643;
			
			// aapt resource value: 0x7f0f00f4
			public const int ListItemProducto = 2131558644;
			
			// aapt resource value: 0x7f0f00f5
			public const int ListSeparator = 2131558645;
			
			// aapt resource value: 0x7f0f00f6
			public const int loading = 2131558646;
			
			// aapt resource value: 0x7f0f00f7
			public const int loadingimage = 2131558647;
			
			// aapt resource value: 0x7f0f00f8
			public const int LocationConfig = 2131558648;
			
			// aapt resource value: 0x7f0f00f9
			public const int Login = 2131558649;
			
			// aapt resource value: 0x7f0f00fa
			public const int mainlistitem = 2131558650;
			
			// aapt resource value: 0x7f0f00fb
			public const int mapa_sucrusales = 2131558651;
			
			// aapt resource value: 0x7f0f00fc
			public const int menu_barra_herramientas = 2131558652;
			
			// aapt resource value: 0x7f0f00fd
			public const int menu_contenedor_lateral = 2131558653;
			
			// aapt resource value: 0x7f0f00fe
			public const int menu_contenido_principal = 2131558654;
			
			// aapt resource value: 0x7f0f00ff
			public const int menu_encabezado = 2131558655;
			
			// aapt resource value: 0x7f0f0100
			public const int miMembresia_layout = 2131558656;
			
			// aapt resource value: 0x7f0f0101
			public const int mtrl_layout_snackbar = 2131558657;
			
			// aapt resource value: 0x7f0f0102
			public const int mtrl_layout_snackbar_include = 2131558658;
			
			// aapt resource value: 0x7f0f0103
			public const int notification_action = 2131558659;
			
			// aapt resource value: 0x7f0f0104
			public const int notification_action_tombstone = 2131558660;
			
			// aapt resource value: 0x7f0f0105
			public const int notification_media_action = 2131558661;
			
			// aapt resource value: 0x7f0f0106
			public const int notification_media_cancel_action = 2131558662;
			
			// aapt resource value: 0x7f0f0107
			public const int notification_template_big_media = 2131558663;
			
			// aapt resource value: 0x7f0f0108
			public const int notification_template_big_media_custom = 2131558664;
			
			// aapt resource value: 0x7f0f0109
			public const int notification_template_big_media_narrow = 2131558665;
			
			// aapt resource value: 0x7f0f010a
			public const int notification_template_big_media_narrow_custom = 2131558666;
			
			// aapt resource value: 0x7f0f010b
			public const int notification_template_custom_big = 2131558667;
			
			// aapt resource value: 0x7f0f010c
			public const int notification_template_icon_group = 2131558668;
			
			// aapt resource value: 0x7f0f010d
			public const int notification_template_lines_media = 2131558669;
			
			// aapt resource value: 0x7f0f010e
			public const int notification_template_media = 2131558670;
			
			// aapt resource value: 0x7f0f010f
			public const int notification_template_media_custom = 2131558671;
			
			// aapt resource value: 0x7f0f0110
			public const int notification_template_part_chronometer = 2131558672;
			
			// aapt resource value: 0x7f0f0111
			public const int notification_template_part_time = 2131558673;
			
			// aapt resource value: 0x7f0f0112
			public const int notifications_layout = 2131558674;
			
			// aapt resource value: 0x7f0f0113
			public const int PagoError = 2131558675;
			
			// aapt resource value: 0x7f0f0114
			public const int PagoOk = 2131558676;
			
			// aapt resource value: 0x7f0f0115
			public const int PagoTarjeta = 2131558677;
			
			// aapt resource value: 0x7f0f0116
			public const int PagoTarjeta1 = 2131558678;
			
			// aapt resource value: 0x7f0f0117
			public const int PagoTarjeta2 = 2131558679;
			
			// aapt resource value: 0x7f0f0118
			public const int PaqueteriasItem = 2131558680;
			
			// aapt resource value: 0x7f0f0119
			public const int ParentFragmentContainer = 2131558681;
			
			// aapt resource value: 0x7f0f011a
			public const int premia_layout = 2131558682;
			
			// aapt resource value: 0x7f0f011b
			public const int ProductDetailListItem = 2131558683;
			
			// aapt resource value: 0x7f0f011c
			public const int ProductoActivity_ActionBar = 2131558684;
			
			// aapt resource value: 0x7f0f011d
			public const int ProductoStellar = 2131558685;
			
			// aapt resource value: 0x7f0f011e
			public const int ProductoStellarUnidad = 2131558686;
			
			// aapt resource value: 0x7f0f011f
			public const int ProductoStellarUnitario = 2131558687;
			
			// aapt resource value: 0x7f0f0120
			public const int ProductoVistaGrid = 2131558688;
			
			// aapt resource value: 0x7f0f0121
			public const int ProductoVistaLista = 2131558689;
			
			// aapt resource value: 0x7f0f0122
			public const int pw_default_loading_view = 2131558690;
			
			// aapt resource value: 0x7f0f0123
			public const int search_view_layout = 2131558691;
			
			// aapt resource value: 0x7f0f0124
			public const int SeleccionarPaisDialog = 2131558692;
			
			// aapt resource value: 0x7f0f0125
			public const int select_dialog_item_material = 2131558693;
			
			// aapt resource value: 0x7f0f0126
			public const int select_dialog_multichoice_material = 2131558694;
			
			// aapt resource value: 0x7f0f0127
			public const int select_dialog_singlechoice_material = 2131558695;
			
			// aapt resource value: 0x7f0f0128
			public const int SplashLayout = 2131558696;
			
			// aapt resource value: 0x7f0f0129
			public const int SubCategoria = 2131558697;
			
			// aapt resource value: 0x7f0f012a
			public const int SucursalDetalle = 2131558698;
			
			// aapt resource value: 0x7f0f012b
			public const int SucursalDetalleMapa = 2131558699;
			
			// aapt resource value: 0x7f0f012c
			public const int support_simple_spinner_dropdown_item = 2131558700;
			
			// aapt resource value: 0x7f0f012d
			public const int TextViewView = 2131558701;
			
			// aapt resource value: 0x7f0f012e
			public const int toast_notification = 2131558702;
			
			// aapt resource value: 0x7f0f012f
			public const int ToolbarApplicationZalvazo = 2131558703;
			
			// aapt resource value: 0x7f0f0130
			public const int UpdateCliente = 2131558704;
			
			// aapt resource value: 0x7f0f0131
			public const int UserConfig = 2131558705;
			
			// aapt resource value: 0x7f0f0132
			public const int verificador_layout = 2131558706;
			
			// aapt resource value: 0x7f0f0133
			public const int wallet_test_layout = 2131558707;
			
			// aapt resource value: 0x7f0f0134
			public const int WishIconBadge = 2131558708;
			
			// aapt resource value: 0x7f0f0135
			public const int ws_action_drawer_item_view = 2131558709;
			
			// aapt resource value: 0x7f0f0136
			public const int ws_action_drawer_peek_view = 2131558710;
			
			// aapt resource value: 0x7f0f0137
			public const int ws_action_drawer_title_view = 2131558711;
			
			// aapt resource value: 0x7f0f0138
			public const int ws_navigation_drawer_item_view = 2131558712;
			
			// aapt resource value: 0x7f0f0139
			public const int ws_navigation_drawer_view = 2131558713;
			
			// aapt resource value: 0x7f0f013a
			public const int ws_overlay_confirmation = 2131558714;
			
			// aapt resource value: 0x7f0f013b
			public const int ws_single_page_nav_drawer_1_item = 2131558715;
			
			// aapt resource value: 0x7f0f013c
			public const int ws_single_page_nav_drawer_2_item = 2131558716;
			
			// aapt resource value: 0x7f0f013d
			public const int ws_single_page_nav_drawer_3_item = 2131558717;
			
			// aapt resource value: 0x7f0f013e
			public const int ws_single_page_nav_drawer_4_item = 2131558718;
			
			// aapt resource value: 0x7f0f013f
			public const int ws_single_page_nav_drawer_5_item = 2131558719;
			
			// aapt resource value: 0x7f0f0140
			public const int ws_single_page_nav_drawer_6_item = 2131558720;
			
			// aapt resource value: 0x7f0f0141
			public const int ws_single_page_nav_drawer_7_item = 2131558721;
			
			// aapt resource value: 0x7f0f0142
			public const int ws_single_page_nav_drawer_peek_view = 2131558722;
			
			// aapt resource value: 0x7f0f0143
			public const int ws_single_page_nav_drawer_text = 2131558723;
			
			// aapt resource value: 0x7f0f0144
			public const int ws_wearable_drawer_view = 2131558724;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f100000
			public const int activity_main_drawer = 2131623936;
			
			// aapt resource value: 0x7f100001
			public const int CatalogoMenu = 2131623937;
			
			// aapt resource value: 0x7f100002
			public const int DetalleProductoActivityMenu = 2131623938;
			
			// aapt resource value: 0x7f100003
			public const int DetalleProductoTablet = 2131623939;
			
			// aapt resource value: 0x7f100004
			public const int MenuBolsaClientes = 2131623940;
			
			// aapt resource value: 0x7f100005
			public const int MenuBolsaClientesTablet = 2131623941;
			
			// aapt resource value: 0x7f100006
			public const int MenuBolsaProductos = 2131623942;
			
			// aapt resource value: 0x7f100007
			public const int MenuBolsaProductosBote = 2131623943;
			
			// aapt resource value: 0x7f100008
			public const int MenuBolsaProductosEstados = 2131623944;
			
			// aapt resource value: 0x7f100009
			public const int MenuCargos = 2131623945;
			
			// aapt resource value: 0x7f10000a
			public const int MenuClientes = 2131623946;
			
			// aapt resource value: 0x7f10000b
			public const int MenuClientesTablet = 2131623947;
			
			// aapt resource value: 0x7f10000c
			public const int MenuDevoluciones = 2131623948;
			
			// aapt resource value: 0x7f10000d
			public const int MenuEditarPerfilTablet = 2131623949;
			
			// aapt resource value: 0x7f10000e
			public const int MenuFragmentClientesBolsa = 2131623950;
			
			// aapt resource value: 0x7f10000f
			public const int MenuFragmentConsultas = 2131623951;
			
			// aapt resource value: 0x7f100010
			public const int MenuFragmentConsultasTablet = 2131623952;
			
			// aapt resource value: 0x7f100011
			public const int MenuFragmentListaDeseos = 2131623953;
			
			// aapt resource value: 0x7f100012
			public const int MenuFragmentProductos = 2131623954;
			
			// aapt resource value: 0x7f100013
			public const int MenuFragmentTabletConsultas = 2131623955;
			
			// aapt resource value: 0x7f100014
			public const int MenuListaSucursales = 2131623956;
			
			// aapt resource value: 0x7f100015
			public const int MenuMainBanners = 2131623957;
			
			// aapt resource value: 0x7f100016
			public const int MenuMovimientos = 2131623958;
			
			// aapt resource value: 0x7f100017
			public const int MenuNotificaciones = 2131623959;
			
			// aapt resource value: 0x7f100018
			public const int MenuProductosEntregar = 2131623960;
			
			// aapt resource value: 0x7f100019
			public const int MenuPromocion = 2131623961;
			
			// aapt resource value: 0x7f10001a
			public const int MenuVentas = 2131623962;
			
			// aapt resource value: 0x7f10001b
			public const int popup = 2131623963;
			
			// aapt resource value: 0x7f10001c
			public const int ProductoActivityMenu = 2131623964;
			
			// aapt resource value: 0x7f10001d
			public const int UserConfigActivityMenu = 2131623965;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7f130000
			public const int ic_launcher = 2131689472;
			
			// aapt resource value: 0x7f130001
			public const int ic_launcher_foreground = 2131689473;
			
			// aapt resource value: 0x7f130002
			public const int ic_launcher_round = 2131689474;
			
			// aapt resource value: 0x7f130003
			public const int ic_round_launcher = 2131689475;
			
			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap()
			{
			}
		}
		
		public partial class Raw
		{
			
			// aapt resource value: 0x7f160000
			public const int firebase_common_keep = 2131755008;
			
			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw()
			{
			}
		}
	}
}
#pragma warning restore 1591

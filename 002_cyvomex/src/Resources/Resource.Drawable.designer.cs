#pragma warning disable 1591

namespace CyvoMex {
	
	
	public partial class Resource {
		public partial class Drawable {
			public const int abc_ab_share_pack_mtrl_alpha = 2131230726;
			
			public const int abc_action_bar_item_background_material = 2131230727;
			
			public const int abc_btn_borderless_material = 2131230728;
			
			public const int abc_btn_check_material = 2131230729;
			
			public const int abc_btn_check_material_anim = 2131230730;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131230731;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131230732;
			
			public const int abc_btn_colored_material = 2131230733;
			
			public const int abc_btn_default_mtrl_shape = 2131230734;
			
			public const int abc_btn_radio_material = 2131230735;
			
			public const int abc_btn_radio_material_anim = 2131230736;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131230737;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131230738;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131230739;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131230740;
			
			public const int abc_cab_background_internal_bg = 2131230741;
			
			public const int abc_cab_background_top_material = 2131230742;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131230743;
			
			public const int abc_control_background_material = 2131230744;
			
			public const int abc_dialog_material_background = 2131230745;
			
			public const int abc_edit_text_material = 2131230746;
			
			public const int abc_ic_ab_back_material = 2131230747;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131230748;
			
			public const int abc_ic_clear_material = 2131230749;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131230750;
			
			public const int abc_ic_go_search_api_material = 2131230751;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131230752;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131230753;
			
			public const int abc_ic_menu_overflow_material = 2131230754;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131230755;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131230756;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131230757;
			
			public const int abc_ic_search_api_material = 2131230758;
			
			public const int abc_ic_voice_search_api_material = 2131230759;
			
			public const int abc_item_background_holo_dark = 2131230760;
			
			public const int abc_item_background_holo_light = 2131230761;
			
			public const int abc_list_divider_material = 2131230762;
			
			public const int abc_list_divider_mtrl_alpha = 2131230763;
			
			public const int abc_list_focused_holo = 2131230764;
			
			public const int abc_list_longpressed_holo = 2131230765;
			
			public const int abc_list_pressed_holo_dark = 2131230766;
			
			public const int abc_list_pressed_holo_light = 2131230767;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131230768;
			
			public const int abc_list_selector_background_transition_holo_light = 2131230769;
			
			public const int abc_list_selector_disabled_holo_dark = 2131230770;
			
			public const int abc_list_selector_disabled_holo_light = 2131230771;
			
			public const int abc_list_selector_holo_dark = 2131230772;
			
			public const int abc_list_selector_holo_light = 2131230773;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131230774;
			
			public const int abc_popup_background_mtrl_mult = 2131230775;
			
			public const int abc_ratingbar_indicator_material = 2131230776;
			
			public const int abc_ratingbar_material = 2131230777;
			
			public const int abc_ratingbar_small_material = 2131230778;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131230779;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131230780;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131230781;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131230782;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131230783;
			
			public const int abc_seekbar_thumb_material = 2131230784;
			
			public const int abc_seekbar_tick_mark_material = 2131230785;
			
			public const int abc_seekbar_track_material = 2131230786;
			
			public const int abc_spinner_mtrl_am_alpha = 2131230787;
			
			public const int abc_spinner_textfield_background_material = 2131230788;
			
			public const int abc_star_black_48dp = 2131230789;
			
			public const int abc_star_half_black_48dp = 2131230790;
			
			public const int abc_switch_thumb_material = 2131230791;
			
			public const int abc_switch_track_mtrl_alpha = 2131230792;
			
			public const int abc_tab_indicator_material = 2131230793;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131230794;
			
			public const int abc_text_cursor_material = 2131230795;
			
			public const int abc_text_select_handle_left_mtrl = 2131230796;
			
			public const int abc_text_select_handle_middle_mtrl = 2131230797;
			
			public const int abc_text_select_handle_right_mtrl = 2131230798;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131230799;
			
			public const int abc_textfield_default_mtrl_alpha = 2131230800;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131230801;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131230802;
			
			public const int abc_textfield_search_material = 2131230803;
			
			public const int abc_vector_test = 2131230804;
			
			public const int alert = 2131230805;
			
			public const int and = 2131230806;
			
			public const int zalvazo2 = 2131230807;
			
			public const int Aplicado3x = 2131230808;
			
			public const int apptheme_btn_check_holo_light = 2131230809;
			
			public const int apptheme_btn_toggle_holo_light = 2131230810;
			
			public const int apptheme_btn_toggle_off_disabled_focused_holo_light = 2131230811;
			
			public const int apptheme_btn_toggle_off_disabled_holo_light = 2131230812;
			
			public const int apptheme_btn_toggle_off_focused_holo_light = 2131230813;
			
			public const int apptheme_btn_toggle_off_normal_holo_light = 2131230814;
			
			public const int apptheme_btn_toggle_off_pressed_holo_light = 2131230815;
			
			public const int apptheme_btn_toggle_on_disabled_focused_holo_light = 2131230816;
			
			public const int apptheme_btn_toggle_on_disabled_holo_light = 2131230817;
			
			public const int apptheme_btn_toggle_on_focused_holo_light = 2131230818;
			
			public const int apptheme_btn_toggle_on_normal_holo_light = 2131230819;
			
			public const int apptheme_btn_toggle_on_pressed_holo_light = 2131230820;
			
			public const int avd_hide_password = 2131230821;
			
			public const int avd_show_password = 2131230822;
			
			public const int baseline_adjust_24 = 2131230823;
			
			public const int baseline_adjust_white_24 = 2131230824;
			
			public const int baseline_arrow_back_ios_24 = 2131230825;
			
			public const int baseline_arrow_back_ios_black_24 = 2131230826;
			
			public const int baseline_arrow_forward_24 = 2131230827;
			
			public const int baseline_arrow_forward_ios_24 = 2131230828;
			
			public const int baseline_arrow_forward_ios_black_24 = 2131230829;
			
			public const int baseline_arrow_forward_white_24 = 2131230830;
			
			public const int baseline_check_24 = 2131230831;
			
			public const int baseline_check_white_24 = 2131230832;
			
			public const int baseline_grade_24 = 2131230833;
			
			public const int baseline_grade_black_18 = 2131230834;
			
			public const int baseline_grade_black_24 = 2131230835;
			
			public const int baseline_grade_black_36 = 2131230836;
			
			public const int baseline_grade_black_48 = 2131230837;
			
			public const int baseline_radio_button_unchecked_24 = 2131230838;
			
			public const int baseline_radio_button_unchecked_white_24 = 2131230839;
			
			public const int baseline_vpn_key_24 = 2131230840;
			
			public const int baseline_vpn_key_black_48 = 2131230841;
			
			public const int bg_btn_outline = 2131230842;
			
			public const int bolsa_btn_selectAll = 2131230844;
			
			public const int bolsa_btn_selectAll_on = 2131230845;
			
			public const int bolsa_btn_select_none = 2131230843;
			
			public const int bolsa_cant_background = 2131230846;
			
			public const int bolsa_check_off = 2131230847;
			
			public const int bolsa_check_on = 2131230848;
			
			public const int bolsa_client_background = 2131230849;
			
			public const int bolsa_client_background_confirmation = 2131230850;
			
			public const int bolsa_client_background_grey = 2131230851;
			
			public const int bolsa_client_background_white = 2131230852;
			
			public const int bolsa_client_btnCrear_pedido_background = 2131230853;
			
			public const int bolsa_client_btnCrear_pedido_redArow = 2131230854;
			
			public const int bolsa_client_btnCrear_pedido_splitRed = 2131230855;
			
			public const int bolsa_client_btnCrear_pedido_stard = 2131230856;
			
			public const int bolsa_client_noImg = 2131230857;
			
			public const int bolsa_client_split = 2131230858;
			
			public const int bolsa_confPedido_arrowBtn = 2131230859;
			
			public const int bolsa_confPedido_background = 2131230860;
			
			public const int bolsa_confPedido_split_h = 2131230861;
			
			public const int bolsa_confPedido_split_v = 2131230862;
			
			public const int bolsa_estrella = 2131230863;
			
			public const int bolsa_nueva = 2131230864;
			
			public const int borde_blanco_tab = 2131230865;
			
			public const int borde_gris = 2131230866;
			
			public const int borde_gris_tab = 2131230867;
			
			public const int borde_rojo = 2131230868;
			
			public const int border_button_gris = 2131230869;
			
			public const int border_button_rojo = 2131230870;
			
			public const int border_white = 2131230871;
			
			public const int borderBotonEstelar = 2131230872;
			
			public const int borderButtonWhite = 2131230873;
			
			public const int borderLayoutContainer = 2131230874;
			
			public const int bote_basura_pedido = 2131230875;
			
			public const int btn_checkbox_checked_mtrl = 2131230876;
			
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131230877;
			
			public const int btn_checkbox_unchecked_mtrl = 2131230878;
			
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131230879;
			
			public const int btn_outline = 2131230880;
			
			public const int btn_radio_off_mtrl = 2131230881;
			
			public const int btn_radio_off_to_on_mtrl_animation = 2131230882;
			
			public const int btn_radio_on_mtrl = 2131230883;
			
			public const int btn_radio_on_to_off_mtrl_animation = 2131230884;
			
			public const int Call = 2131230885;
			
			public const int Cancelado3x = 2131230886;
			
			public const int check = 2131230887;
			
			public const int check_on = 2131230888;
			
			public const int CheckAll = 2131230889;
			
			public const int circle_indicator = 2131230890;
			
			public const int circle_notificacion_gris = 2131230891;
			
			public const int circle_notification = 2131230892;
			
			public const int click_collect = 2131230893;
			
			public const int client_noImg = 2131230894;
			
			public const int cliente_estrella_indicador = 2131230895;
			
			public const int clientes_avatarNoImg = 2131230896;
			
			public const int clientes_avatarNoImgV2 = 2131230897;
			
			public const int clientes_btnEdit = 2131230898;
			
			public const int clientes_mail_icon = 2131230899;
			
			public const int clientes_tel_icon = 2131230900;
			
			public const int clock = 2131230901;
			
			public const int code_qr_3 = 2131230902;
			
			public const int code_qr_circle = 2131230903;
			
			public const int codigoBarras = 2131230904;
			
			public const int common_full_open_on_phone = 2131230905;
			
			public const int common_google_signin_btn_icon_dark = 2131230906;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131230907;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131230908;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131230909;
			
			public const int common_google_signin_btn_icon_disabled = 2131230910;
			
			public const int common_google_signin_btn_icon_light = 2131230911;
			
			public const int common_google_signin_btn_icon_light_focused = 2131230912;
			
			public const int common_google_signin_btn_icon_light_normal = 2131230913;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131230914;
			
			public const int common_google_signin_btn_text_dark = 2131230915;
			
			public const int common_google_signin_btn_text_dark_focused = 2131230916;
			
			public const int common_google_signin_btn_text_dark_normal = 2131230917;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131230918;
			
			public const int common_google_signin_btn_text_disabled = 2131230919;
			
			public const int common_google_signin_btn_text_light = 2131230920;
			
			public const int common_google_signin_btn_text_light_focused = 2131230921;
			
			public const int common_google_signin_btn_text_light_normal = 2131230922;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131230923;
			
			public const int compra = 2131230924;
			
			public const int compras_graficoV_ic = 2131230925;
			
			public const int configuracion_edit_AddImge = 2131230926;
			
			public const int configuracion_iniciarSesion_ic = 2131230927;
			
			public const int configuracion_language_ic = 2131230928;
			
			public const int configuracion_pictUser = 2131230929;
			
			public const int configuracion_sucursales_ic_listado = 2131230930;
			
			public const int configuracion_ubicacion_ic = 2131230931;
			
			public const int configuracion_ubicacion_ic_wg = 2131230932;
			
			public const int consulta_aplicado_ic = 2131230933;
			
			public const int consulta_cancelado_ic = 2131230934;
			
			public const int consulta_consFinal_ic_enviados = 2131230935;
			
			public const int consulta_consFinal_ic_porEnviar = 2131230936;
			
			public const int consulta_estrella_ic_enBusqueda = 2131230937;
			
			public const int consulta_estrella_ic_enCamino = 2131230938;
			
			public const int consulta_estrella_ic_recibidos = 2131230939;
			
			public const int consulta_estrella_ic_reservados_new = 2131230940;
			
			public const int consultas_aplicado_ic = 2131230941;
			
			public const int consultas_cancelado_ic = 2131230942;
			
			public const int consultas_disponible_ic = 2131230943;
			
			public const int container_dropshadow = 2131230944;
			
			public const int DatosDireccionEnvio = 2131230945;
			
			public const int degradado = 2131230946;
			
			public const int delete = 2131230947;
			
			public const int delete_user = 2131230948;
			
			public const int dental = 2131230949;
			
			public const int derecha78 = 2131230950;
			
			public const int descuento = 2131230951;
			
			public const int design_bottom_navigation_item_background = 2131230952;
			
			public const int design_fab_background = 2131230953;
			
			public const int design_ic_visibility = 2131230954;
			
			public const int design_ic_visibility_off = 2131230955;
			
			public const int design_password_eye = 2131230956;
			
			public const int design_snackbar_background = 2131230957;
			
			public const int dialog_background = 2131230958;
			
			public const int dialog_btn_normal = 2131230959;
			
			public const int dialog_btn_selected = 2131230960;
			
			public const int dialog_btn_selector = 2131230961;
			
			public const int dialog_container_background = 2131230962;
			
			public const int dialog_container_background_white = 2131230963;
			
			public const int Disponible3x = 2131230964;
			
			public const int dp_arrowBtn_down = 2131230965;
			
			public const int dp_arrowBtn_up = 2131230966;
			
			public const int edittext_rounded = 2131230967;
			
			public const int elv_ic_action_undo = 2131230968;
			
			public const int elv_popup_bg = 2131230969;
			
			public const int elv_undo_btn_bg = 2131230970;
			
			public const int elv_undo_btn_bg_focused = 2131230971;
			
			public const int elv_undo_btn_bg_pressed = 2131230972;
			
			public const int expandir = 2131230973;
			
			public const int fab_shadow = 2131230974;
			
			public const int fab_shadow_mini = 2131230975;
			
			public const int fondo_boton = 2131230976;
			
			public const int funeraria = 2131230977;
			
			public const int generic_confirmation = 2131230978;
			
			public const int generic_confirmation_animation = 2131230979;
			
			public const int googleg_disabled_color_18 = 2131230980;
			
			public const int googleg_standard_color_18 = 2131230981;
			
			public const int group_indicator = 2131230982;
			
			public const int groupview_selector = 2131230983;
			
			public const int Hand4 = 2131230984;
			
			public const int header_selector = 2131230985;
			
			public const int ic_account_circle = 2131230986;
			
			public const int ic_add_white_24dp = 2131230987;
			
			public const int ic_arrow_white = 2131230988;
			
			public const int ic_assignment = 2131230989;
			
			public const int ic_banco = 2131230990;
			
			public const int ic_bolsa_compra = 2131230991;
			
			public const int ic_bolsaBlack = 2131230992;
			
			public const int ic_book = 2131230993;
			
			public const int ic_call_answer = 2131230994;
			
			public const int ic_call_answer_low = 2131230995;
			
			public const int ic_call_answer_video = 2131230996;
			
			public const int ic_call_answer_video_low = 2131230997;
			
			public const int ic_call_decline = 2131230998;
			
			public const int ic_call_decline_low = 2131230999;
			
			public const int ic_check_box_outline_blank_white_24dp = 2131231000;
			
			public const int ic_check_box_white_24dp = 2131231001;
			
			public const int ic_close = 2131231002;
			
			public const int ic_close_black = 2131231003;
			
			public const int ic_close_white_24dp = 2131231004;
			
			public const int ic_collapse = 2131231005;
			
			public const int ic_delete = 2131231006;
			
			public const int ic_delete_forever_white_24dp = 2131231007;
			
			public const int ic_deseos_grey = 2131231008;
			
			public const int ic_deseos_rojo = 2131231009;
			
			public const int ic_download = 2131231010;
			
			public const int ic_eliminar_on = 2131231011;
			
			public const int ic_eliminar_pressed = 2131231012;
			
			public const int ic_exit_to_app = 2131231013;
			
			public const int ic_exit_to_app_white_24dp = 2131231014;
			
			public const int ic_expand = 2131231015;
			
			public const int ic_expand_less_black_24dp = 2131231016;
			
			public const int ic_expand_more_black_24dp = 2131231017;
			
			public const int ic_factura = 2131231018;
			
			public const int ic_favorite = 2131231019;
			
			public const int ic_format_list_bulleted_white_24dp = 2131231020;
			
			public const int ic_gift_promo = 2131231021;
			
			public const int ic_help = 2131231022;
			
			public const int ic_home = 2131231023;
			
			public const int ic_info_outline_black_24dp = 2131231024;
			
			public const int ic_keyboard_arrow_down_black_24dp = 2131231025;
			
			public const int ic_keyboard_arrow_up_black_24dp = 2131231026;
			
			public const int ic_launcher = 2131231027;
			
			public const int ic_local_shipping_black_24dp = 2131231028;
			
			public const int ic_logo_menu = 2131231029;
			
			public const int ic_lupa = 2131231030;
			
			public const int ic_membresia = 2131231031;
			
			public const int ic_menu_moreoverflow_normal_holo_light = 2131231032;
			
			public const int ic_microphone = 2131231033;
			
			public const int ic_mode_edit_white_24dp = 2131231034;
			
			public const int ic_mtrl_chip_checked_black = 2131231035;
			
			public const int ic_mtrl_chip_checked_circle = 2131231036;
			
			public const int ic_mtrl_chip_close_circle = 2131231037;
			
			public const int ic_notification = 2131231038;
			
			public const int ic_open_image = 2131231039;
			
			public const int ic_oxxo = 2131231040;
			
			public const int ic_perm_contact_calendar = 2131231041;
			
			public const int ic_person_add_white_24dp = 2131231042;
			
			public const int ic_play = 2131231043;
			
			public const int ic_precios = 2131231044;
			
			public const int ic_premia = 2131231045;
			
			public const int ic_promo = 2131231046;
			
			public const int ic_prorroga_pressed = 2131231047;
			
			public const int ic_refresh = 2131231048;
			
			public const int ic_search_white_24dp = 2131231049;
			
			public const int ic_send_black = 2131231050;
			
			public const int ic_settings_black_24dp = 2131231051;
			
			public const int ic_settings_white_24dp = 2131231052;
			
			public const int ic_share_black_24dp = 2131231053;
			
			public const int ic_share_white_24dp = 2131231054;
			
			public const int ic_shopping_basket_black_24dp = 2131231055;
			
			public const int ic_shopping_basket_white_24dp = 2131231056;
			
			public const int ic_shopping_cart_black_24dp = 2131231057;
			
			public const int ic_shopping_cart_white_24dp = 2131231058;
			
			public const int ic_shortcut_class = 2131231059;
			
			public const int ic_shortcut_ic_bolsa_compra = 2131231060;
			
			public const int ic_shortcut_local_shipping = 2131231061;
			
			public const int ic_shortcut_shopping_basket = 2131231062;
			
			public const int ic_store_black = 2131231063;
			
			public const int ic_store_mall_directory_white_24dp = 2131231064;
			
			public const int ic_voice = 2131231065;
			
			public const int icon = 2131231066;
			
			public const int icon_detalle = 2131231067;
			
			public const int IconCrearPedido = 2131231068;
			
			public const int iconDatos = 2131231069;
			
			public const int IconEditOff = 2131231070;
			
			public const int IconEditOn = 2131231071;
			
			public const int iconMaster = 2131231072;
			
			public const int IconMetodoEnvio = 2131231073;
			
			public const int icono_perfil = 2131231074;
			
			public const int iconPaypal = 2131231075;
			
			public const int IconPedidoDetallePago = 2131231076;
			
			public const int iconTarjeta = 2131231077;
			
			public const int iconVisa = 2131231078;
			
			public const int imagen_login = 2131231079;
			
			public const int imagenNoDisponible_smp = 2131231080;
			
			public const int Indicaciones = 2131231081;
			
			public const int item_border = 2131231082;
			
			public const int izquierda78 = 2131231083;
			
			public const int lbl_estatus_denegado = 2131231084;
			
			public const int lbl_estatus_devuelto = 2131231085;
			
			public const int lbl_estatus_en_proceso = 2131231086;
			
			public const int linea_gris = 2131231087;
			
			public const int login_background = 2131231088;
			
			public const int login_background_input = 2131231089;
			
			public const int login_btnArrow = 2131231090;
			
			public const int login_input = 2131231091;
			
			public const int login_split = 2131231092;
			
			public const int logo_gris = 2131231093;
			
			public const int logo_no_image = 2131231094;
			
			public const int logo_splash = 2131231095;
			
			public const int LogoSplash = 2131231096;
			
			public const int lupa = 2131231097;
			
			public const int mail = 2131231098;
			
			public const int mail_open = 2131231099;
			
			public const int mail_white = 2131231100;
			
			public const int maps = 2131231101;
			
			public const int medica = 2131231102;
			
			public const int membresia = 2131231103;
			
			public const int mtrl_snackbar_background = 2131231104;
			
			public const int mtrl_tabs_default_indicator = 2131231105;
			
			public const int navigation_empty_icon = 2131231106;
			
			public const int notification_action_background = 2131231107;
			
			public const int notification_bg = 2131231108;
			
			public const int notification_bg_low = 2131231109;
			
			public const int notification_bg_low_normal = 2131231110;
			
			public const int notification_bg_low_pressed = 2131231111;
			
			public const int notification_bg_normal = 2131231112;
			
			public const int notification_bg_normal_pressed = 2131231113;
			
			public const int notification_icon_background = 2131231114;
			
			public const int notification_template_icon_bg = 2131231115;
			
			public const int notification_template_icon_low_bg = 2131231116;
			
			public const int notification_tile_bg = 2131231117;
			
			public const int notify_panel_notification_icon_bg = 2131231118;
			
			public const int nutricional = 2131231119;
			
			public const int open_on_phone = 2131231120;
			
			public const int oxxo_pay_banner = 2131231121;
			
			public const int pagar_pedido = 2131231122;
			
			public const int perfil_arroba = 2131231123;
			
			public const int perfil_domicilio = 2131231124;
			
			public const int perfil_telefono = 2131231125;
			
			public const int perfil_web = 2131231126;
			
			public const int pre_0 = 2131231127;
			
			public const int pre_10 = 2131231128;
			
			public const int pre_11 = 2131231129;
			
			public const int pre_12 = 2131231130;
			
			public const int pre_13 = 2131231131;
			
			public const int pre_15 = 2131231132;
			
			public const int pre_16 = 2131231133;
			
			public const int pre_17 = 2131231134;
			
			public const int pre_18 = 2131231135;
			
			public const int pregunta = 2131231136;
			
			public const int premia = 2131231137;
			
			public const int producto_addedCircle = 2131231138;
			
			public const int producto_addedCircle_en = 2131231139;
			
			public const int producto_agregarProds_btnMore = 2131231140;
			
			public const int producto_altaCliente_profilePictBtn = 2131231141;
			
			public const int prorroga_pedido = 2131231142;
			
			public const int psicologica = 2131231143;
			
			public const int pw_default_loading_view_background = 2131231144;
			
			public const int pw_notification = 2131231145;
			
			public const int recibido_pedido = 2131231146;
			
			public const int red_arrow = 2131231147;
			
			public const int red_scrubber_control = 2131231148;
			
			public const int red_scrubber_control_disabled_holo = 2131231149;
			
			public const int red_scrubber_control_focused_holo = 2131231150;
			
			public const int red_scrubber_control_normal_holo = 2131231151;
			
			public const int red_scrubber_control_pressed_holo = 2131231152;
			
			public const int red_scrubber_primary_holo = 2131231153;
			
			public const int red_scrubber_progress = 2131231154;
			
			public const int red_scrubber_secondary_holo = 2131231155;
			
			public const int red_scrubber_track_holo_light = 2131231156;
			
			public const int redondear_boton_azul = 2131231157;
			
			public const int redondear_boton_azul_claro = 2131231158;
			
			public const int redondear_boton_rojo = 2131231159;
			
			public const int redondear_edittext = 2131231160;
			
			public const int refresh = 2131231161;
			
			public const int reservado_pedido = 2131231162;
			
			public const int rounded_button = 2131231163;
			
			public const int roundedbg = 2131231164;
			
			public const int roundedbgdark = 2131231165;
			
			public const int rsz_devolucion = 2131231166;
			
			public const int selector_background = 2131231167;
			
			public const int selector_view1_btn = 2131231168;
			
			public const int selector_view1_btn_hd = 2131231169;
			
			public const int selector_view1_btn_pressed = 2131231170;
			
			public const int selector_view2_btn = 2131231171;
			
			public const int selector_view2_btn_hd = 2131231172;
			
			public const int selector_view2_btn_pressed = 2131231173;
			
			public const int selector_view3_btn = 2131231174;
			
			public const int selector_view3_btn_hd = 2131231175;
			
			public const int selector_view3_btn_pressed = 2131231176;
			
			public const int shadow_background = 2131231177;
			
			public const int splash_screen = 2131231178;
			
			public const int success = 2131231179;
			
			public const int sucursales_btnArrow = 2131231180;
			
			public const int sucursales_ic_mapa = 2131231181;
			
			public const int sucursales_icon_list_new = 2131231182;
			
			public const int swipe_down_hand = 2131231183;
			
			public const int tab_color_selector = 2131231184;
			
			public const int Tel = 2131231185;
			
			public const int test_level_drawable = 2131231186;
			
			public const int text_selector = 2131231187;
			
			public const int textview_border = 2131231188;
			
			public const int textView_round = 2131231189;
			
			public const int textView_round_badge = 2131231190;
			
			public const int textView_round_red = 2131231191;
			
			public const int textView_round_white = 2131231192;
			
			public const int tooltip_frame_dark = 2131231193;
			
			public const int tooltip_frame_light = 2131231194;
			
			public const int view_background = 2131231195;
			
			public const int view_background_no_top = 2131231196;
			
			public const int view_edit_text_background = 2131231197;
			
			public const int visible = 2131231198;
			
			public const int vpi__tab_indicator = 2131231199;
			
			public const int vpi__tab_selected_focused_holo = 2131231200;
			
			public const int vpi__tab_selected_holo = 2131231201;
			
			public const int vpi__tab_selected_pressed_holo = 2131231202;
			
			public const int vpi__tab_unselected_focused_holo = 2131231203;
			
			public const int vpi__tab_unselected_holo = 2131231204;
			
			public const int vpi__tab_unselected_pressed_holo = 2131231205;
			
			public const int white_action_bar_background = 2131231206;
			
			public const int wishlist_off = 2131231207;
			
			public const int wishlist_on = 2131231208;
			
			public const int ws_action_item_background = 2131231209;
			
			public const int ws_action_item_icon_background = 2131231210;
			
			public const int ws_full_sad = 2131231211;
			
			public const int ws_ic_expand_less_white_22 = 2131231212;
			
			public const int ws_ic_expand_more_white_22 = 2131231213;
			
			public const int ws_ic_more_horiz_24dp_wht = 2131231214;
			
			public const int ws_ic_more_vert_24dp_wht = 2131231215;
			
			public const int ws_open_on_phone_animation = 2131231216;
			
			public const int ws_switch_thumb_material_anim = 2131231217;
			
			public const int ws_switch_thumb_mtrl_14w = 2131231218;
			
			public const int ws_switch_thumb_mtrl_15w = 2131231219;
			
			public const int ws_switch_thumb_mtrl_16w = 2131231220;
			
			public const int ws_switch_thumb_mtrl_17w = 2131231221;
			
			public const int ws_switch_thumb_mtrl_18w = 2131231222;
			
			public const int ws_switch_track_mtrl = 2131231223;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591

namespace CyvoMex {
    
    
    public partial class Resource {
        
        public partial class String {
            
            public const int abc_action_bar_home_description = 2131820552;
            
            public const int abc_action_bar_up_description = 2131820553;
            
            public const int abc_action_menu_overflow_description = 2131820554;
            
            public const int abc_action_mode_done = 2131820555;
            
            public const int abc_activitychooserview_choose_application = 2131820557;
            
            public const int abc_activity_chooser_view_see_all = 2131820556;
            
            public const int abc_capital_off = 2131820558;
            
            public const int abc_capital_on = 2131820559;
            
            public const int abc_menu_alt_shortcut_label = 2131820560;
            
            public const int abc_menu_ctrl_shortcut_label = 2131820561;
            
            public const int abc_menu_delete_shortcut_label = 2131820562;
            
            public const int abc_menu_enter_shortcut_label = 2131820563;
            
            public const int abc_menu_function_shortcut_label = 2131820564;
            
            public const int abc_menu_meta_shortcut_label = 2131820565;
            
            public const int abc_menu_shift_shortcut_label = 2131820566;
            
            public const int abc_menu_space_shortcut_label = 2131820567;
            
            public const int abc_menu_sym_shortcut_label = 2131820568;
            
            public const int abc_prepend_shortcut_label = 2131820569;
            
            public const int abc_searchview_description_clear = 2131820571;
            
            public const int abc_searchview_description_query = 2131820572;
            
            public const int abc_searchview_description_search = 2131820573;
            
            public const int abc_searchview_description_submit = 2131820574;
            
            public const int abc_searchview_description_voice = 2131820575;
            
            public const int abc_search_hint = 2131820570;
            
            public const int abc_shareactionprovider_share_with = 2131820576;
            
            public const int abc_shareactionprovider_share_with_application = 2131820577;
            
            public const int abc_toolbar_collapse_description = 2131820578;
            
            public const int abono = 2131820579;
            
            public const int AbreviaturaDepartamento = 2131820544;
            
            public const int abrirMapa = 2131820580;
            
            public const int accDes = 2131820581;
            
            public const int acciones = 2131820582;
            
            public const int acciones_borrar = 2131820583;
            
            public const int aceptar = 2131820584;
            
            public const int aceptar_politicas = 2131820585;
            
            public const int activargps = 2131820587;
            
            public const int activargpstitle = 2131820588;
            
            public const int activarMembresia = 2131820586;
            
            public const int actualizacion_correcta = 2131820589;
            
            public const int add_email = 2131820590;
            
            public const int add_telefono = 2131820591;
            
            public const int afiliacion_confirmar_password = 2131820592;
            
            public const int afiliacion_escoge_ciudad = 2131820593;
            
            public const int afiliacion_escoge_colonia = 2131820594;
            
            public const int afiliacion_escoge_estado = 2131820595;
            
            public const int afiliacion_informacion_personal = 2131820596;
            
            public const int afiliacion_label_calle = 2131820597;
            
            public const int afiliacion_label_captura_datos = 2131820598;
            
            public const int afiliacion_label_ciudad = 2131820599;
            
            public const int afiliacion_label_codigo_postal = 2131820600;
            
            public const int afiliacion_label_colonia = 2131820601;
            
            public const int afiliacion_label_contrasena = 2131820602;
            
            public const int afiliacion_label_correo_electronico = 2131820603;
            
            public const int afiliacion_label_direccion = 2131820604;
            
            public const int afiliacion_label_escoge_sucursal = 2131820605;
            
            public const int afiliacion_label_estado = 2131820606;
            
            public const int afiliacion_label_fecha_nacimiento = 2131820607;
            
            public const int afiliacion_label_nombre = 2131820608;
            
            public const int afiliacion_label_numero = 2131820609;
            
            public const int afiliacion_label_primer_apellido = 2131820610;
            
            public const int afiliacion_label_promocion = 2131820611;
            
            public const int afiliacion_label_segundo_apellido = 2131820612;
            
            public const int afiliacion_label_sucursal_cercana = 2131820613;
            
            public const int afiliacion_label_telefono = 2131820614;
            
            public const int afiliacion_regresar = 2131820615;
            
            public const int afiliacion_siguiente = 2131820616;
            
            public const int afiliacion_terminar = 2131820617;
            
            public const int afiliacion_terminos_condiciones = 2131820618;
            
            public const int afiliacion_titulo = 2131820619;
            
            public const int agregado_lista_deseos = 2131820620;
            
            public const int Agregar = 2131820545;
            
            public const int agregar_bolsa_compras = 2131820621;
            
            public const int agregar_contacto = 2131820622;
            
            public const int agregar_direccion_titulo = 2131820623;
            
            public const int agregar_manual = 2131820624;
            
            public const int agregue_descripcion = 2131820625;
            
            public const int agregue_imagenes_evidencia = 2131820626;
            
            public const int alerta = 2131820627;
            
            public const int alerta_cambio_idioma = 2131820628;
            
            public const int alerta_cancelar_pedido = 2131820629;
            
            public const int alerta_promocion = 2131820630;
            
            public const int alerta_tiempo_pedido = 2131820631;
            
            public const int alta_cliente = 2131820632;
            
            public const int alternativas_no_existen = 2131820634;
            
            public const int alternativaTitulo = 2131820633;
            
            public const int zalvazo_escucha = 2131820635;
            
            public const int zalvazo_estrella = 2131820636;
            
            public const int androidx_startup = 2131820637;
            
            public const int anio = 2131820638;
            
            public const int anular = 2131820639;
            
            public const int apellidos = 2131820640;
            
            public const int aplicado = 2131820641;
            
            public const int appbar_scrolling_view_behavior = 2131820644;
            
            public const int app_id = 2131820642;
            
            public const int app_name = 2131820643;
            
            public const int auth_token = 2131820645;
            
            public const int avance = 2131820646;
            
            public const int avanceMes = 2131820647;
            
            public const int banco = 2131820648;
            
            public const int beneficiosTitulo = 2131820649;
            
            public const int bienvenido = 2131820650;
            
            public const int bolsaCompra = 2131820651;
            
            public const int bolsa_dialogo_cantidad = 2131820653;
            
            public const int bolsa_dialogo_fechacompromiso = 2131820654;
            
            public const int bolsa_dialogo_talla = 2131820655;
            
            public const int bolsa_dialog_sel_contacto = 2131820652;
            
            public const int bolsa_paso_1 = 2131820656;
            
            public const int bolsa_paso_2 = 2131820657;
            
            public const int bolsa_paso_3 = 2131820658;
            
            public const int bolsa_sesion_terminada = 2131820659;
            
            public const int borrar_productos_seleccionados = 2131820660;
            
            public const int botonPremia = 2131820661;
            
            public const int boton_reintentar = 2131820662;
            
            public const int bottom_sheet_behavior = 2131820663;
            
            public const int btnCancelar_similar = 2131820664;
            
            public const int btnReservar_similar = 2131820665;
            
            public const int btn_aplicar = 2131820666;
            
            public const int btn_cancelar_seguimiento = 2131820667;
            
            public const int btn_cerrar_cgo = 2131820668;
            
            public const int btn_dialogo_notificacion_ir = 2131820669;
            
            public const int btn_mensaje_cancela_similar = 2131820670;
            
            public const int btn_mensaje_reserva_similar = 2131820671;
            
            public const int btn_no_aplicar = 2131820672;
            
            public const int btn_pagar_seguimiento = 2131820673;
            
            public const int btn_prorroga_seguimiento = 2131820674;
            
            public const int btn_seleccionar_seguimiento = 2131820675;
            
            public const int btn_similar_incluir = 2131820676;
            
            public const int btn_similar_no_incluir = 2131820677;
            
            public const int buscar = 2131820678;
            
            public const int buscar_clientes_hint = 2131820679;
            
            public const int buscar_pedido_hint = 2131820680;
            
            public const int buscar_productos_hint = 2131820681;
            
            public const int buscar_saldo_hint = 2131820682;
            
            public const int buscar_sucursal_hint = 2131820683;
            
            public const int busqueda = 2131820684;
            
            public const int cagos_servicio = 2131820685;
            
            public const int calificar_aplicacion = 2131820686;
            
            public const int calificar_aplicacion_texto = 2131820687;
            
            public const int calificar_no_recordar = 2131820688;
            
            public const int calle = 2131820696;
            
            public const int call_notification_answer_action = 2131820689;
            
            public const int call_notification_answer_video_action = 2131820690;
            
            public const int call_notification_decline_action = 2131820691;
            
            public const int call_notification_hang_up_action = 2131820692;
            
            public const int call_notification_incoming_text = 2131820693;
            
            public const int call_notification_ongoing_text = 2131820694;
            
            public const int call_notification_screening_text = 2131820695;
            
            public const int cambio_udn = 2131820697;
            
            public const int camino = 2131820698;
            
            public const int cancelacion = 2131820699;
            
            public const int cancelado = 2131820700;
            
            public const int cancelar = 2131820701;
            
            public const int cancelar_contactos = 2131820702;
            
            public const int cancelar_pago = 2131820703;
            
            public const int cancelar_pago_volana = 2131820704;
            
            public const int cantidad_bolsa_last = 2131820705;
            
            public const int cargo = 2131820706;
            
            public const int catalogo = 2131820707;
            
            public const int catalogos_digitales = 2131820708;
            
            public const int cerrar = 2131820709;
            
            public const int cerrar_calificar = 2131820710;
            
            public const int cerrar_elegir = 2131820711;
            
            public const int cerrar_imagen_stellar = 2131820712;
            
            public const int cerrar_sesion = 2131820713;
            
            public const int character_counter_content_description = 2131820714;
            
            public const int character_counter_pattern = 2131820715;
            
            public const int ciudad = 2131820716;
            
            public const int ciudad_direccion = 2131820717;
            
            public const int clasificacionTitulo = 2131820718;
            
            public const int click_collect = 2131820719;
            
            public const int cliente_titulo = 2131820720;
            
            public const int close_drawer = 2131820721;
            
            public const int codigo = 2131820722;
            
            public const int codigo_error_volana = 2131820723;
            
            public const int codigo_postal = 2131820724;
            
            public const int codigo_postal_valido = 2131820725;
            
            public const int codigo_seguridad = 2131820726;
            
            public const int codigo_seguridad_no_valido = 2131820727;
            
            public const int colonia = 2131820728;
            
            public const int color = 2131820729;
            
            public const int com_crashlytics_android_build_id = 2131820730;
            
            public const int comision_bancaria = 2131820731;
            
            public const int common_google_play_services_enable_button = 2131820732;
            
            public const int common_google_play_services_enable_text = 2131820733;
            
            public const int common_google_play_services_enable_title = 2131820734;
            
            public const int common_google_play_services_install_button = 2131820735;
            
            public const int common_google_play_services_install_text = 2131820736;
            
            public const int common_google_play_services_install_title = 2131820737;
            
            public const int common_google_play_services_notification_channel_name = 2131820738;
            
            public const int common_google_play_services_notification_ticker = 2131820739;
            
            public const int common_google_play_services_unknown_issue = 2131820740;
            
            public const int common_google_play_services_unsupported_text = 2131820741;
            
            public const int common_google_play_services_update_button = 2131820742;
            
            public const int common_google_play_services_update_text = 2131820743;
            
            public const int common_google_play_services_update_title = 2131820744;
            
            public const int common_google_play_services_updating_text = 2131820745;
            
            public const int common_google_play_services_wear_update_text = 2131820746;
            
            public const int common_open_on_phone = 2131820747;
            
            public const int common_signin_button_text = 2131820748;
            
            public const int common_signin_button_text_long = 2131820749;
            
            public const int compartir = 2131820750;
            
            public const int compartir_url = 2131820751;
            
            public const int compras = 2131820752;
            
            public const int comprasnetas = 2131820755;
            
            public const int compras_cambio = 2131820753;
            
            public const int compras_neto = 2131820754;
            
            public const int conf_ayuda = 2131820756;
            
            public const int conf_editar = 2131820757;
            
            public const int conf_idioma = 2131820758;
            
            public const int confirmacion_pedido_final_titulo = 2131820759;
            
            public const int confirmarPedido = 2131820760;
            
            public const int confirmar_cancelar_pedido = 2131820761;
            
            public const int confirmar_eliminar_contacto = 2131820762;
            
            public const int confirmar_forzar_pedido = 2131820763;
            
            public const int confirmar_pago_volana = 2131820764;
            
            public const int confirmar_pedido = 2131820765;
            
            public const int confirmar_pedido_alerta_busqueda = 2131820766;
            
            public const int confirmar_pedido_alerta_reservado = 2131820767;
            
            public const int confirmar_pedido_nosele = 2131820768;
            
            public const int confirmar_primer = 2131820769;
            
            public const int confirmar_productos = 2131820770;
            
            public const int confirmar_segundo = 2131820771;
            
            public const int confirmar_terce = 2131820772;
            
            public const int confirmation_overlay_a11y_description_fail = 2131820773;
            
            public const int confirmation_overlay_a11y_description_phone = 2131820774;
            
            public const int confirmation_overlay_a11y_description_success = 2131820775;
            
            public const int confirmation_overlay_a11y_type_image = 2131820776;
            
            public const int conocer_politicas = 2131820777;
            
            public const int consulta = 2131820778;
            
            public const int consultar_guias = 2131820783;
            
            public const int consulta_busqueda = 2131820779;
            
            public const int consulta_camino = 2131820780;
            
            public const int consulta_recibidos = 2131820781;
            
            public const int consulta_reservado = 2131820782;
            
            public const int contactanos = 2131820784;
            
            public const int contactos = 2131820785;
            
            public const int contenido_1_pantalla_similar = 2131820786;
            
            public const int contenido_2_pantalla_similar = 2131820787;
            
            public const int contenido_3_pantalla_similar = 2131820788;
            
            public const int contenido_cambio_udn = 2131820789;
            
            public const int contenido_dialogo_notificacion = 2131820790;
            
            public const int contenido_mensaje_error_guardar_pedido = 2131820791;
            
            public const int contenido_mensaje_promo_error = 2131820792;
            
            public const int contenido_mensaje_promo_share_error = 2131820793;
            
            public const int contenido_mensaje_sin_similar = 2131820794;
            
            public const int contenido_mensaje_voz_contenido = 2131820795;
            
            public const int continuar = 2131820796;
            
            public const int copy_toast_msg = 2131820797;
            
            public const int CrearPedido = 2131820546;
            
            public const int CrearPedidoEstatus = 2131820547;
            
            public const int credito_disponible = 2131820798;
            
            public const int credito_plan_pagos = 2131820799;
            
            public const int credito_usado = 2131820800;
            
            public const int default_web_client_id = 2131820801;
            
            public const int delete = 2131820802;
            
            public const int delete_product_order = 2131820803;
            
            public const int descarga_pdf = 2131820808;
            
            public const int descClienteTitulo = 2131820804;
            
            public const int descProductoTitulo = 2131820805;
            
            public const int DESCRIPCION = 2131820548;
            
            public const int descripcion = 2131820809;
            
            public const int descripcion_msg_eliminacion = 2131820810;
            
            public const int descto_cliente = 2131820811;
            
            public const int descuento_cliente = 2131820813;
            
            public const int descuento_producto = 2131820814;
            
            public const int descue_promo = 2131820812;
            
            public const int desc_cliente = 2131820806;
            
            public const int desc_promocional = 2131820807;
            
            public const int desea_continuar = 2131820815;
            
            public const int detalle_cod = 2131820816;
            
            public const int detalle_color = 2131820817;
            
            public const int detalle_de = 2131820818;
            
            public const int detalle_material = 2131820819;
            
            public const int detalle_tacon = 2131820820;
            
            public const int devolucion_completada = 2131820821;
            
            public const int devolucion_defecto_error = 2131820822;
            
            public const int devolucion_diferentes_motivos = 2131820823;
            
            public const int devolucion_en_proceso = 2131820824;
            
            public const int devolucion_header_titulo = 2131820825;
            
            public const int devolucion_motivo_error = 2131820826;
            
            public const int devolucion_rechazada = 2131820827;
            
            public const int devolucion_titulo = 2131820828;
            
            public const int dia = 2131820829;
            
            public const int dialog_unidad_de_negocio = 2131820830;
            
            public const int direccion_agregada = 2131820831;
            
            public const int direccion_agregada_correctamente = 2131820832;
            
            public const int direccion_editada = 2131820833;
            
            public const int direccion_envio = 2131820834;
            
            public const int direccion_error = 2131820835;
            
            public const int direccion_vigente = 2131820836;
            
            public const int disponible = 2131820837;
            
            public const int documento = 2131820838;
            
            public const int dolar = 2131820839;
            
            public const int domicilio = 2131820840;
            
            public const int domingos = 2131820841;
            
            public const int donde_esta_pedido = 2131820842;
            
            public const int double_tap_leave = 2131820843;
            
            public const int drawer_close = 2131820844;
            
            public const int drawer_open = 2131820845;
            
            public const int editar = 2131820846;
            
            public const int editar_direccion_erronea = 2131820847;
            
            public const int editar_direccion_pago = 2131820848;
            
            public const int editar_direccion_titulo = 2131820849;
            
            public const int elige_contacto = 2131820850;
            
            public const int elige_sucursal = 2131820851;
            
            public const int elije_direccion = 2131820852;
            
            public const int eliminado_lista_deseos = 2131820853;
            
            public const int eliminado_lista_deseos_plural = 2131820854;
            
            public const int eliminar_cuenta = 2131820855;
            
            public const int eliminar_lista_deseos = 2131820856;
            
            public const int elv_contacto_deleted = 2131820857;
            
            public const int elv_item_deleted = 2131820858;
            
            public const int elv_n_contacto_deleted = 2131820859;
            
            public const int elv_n_items_deleted = 2131820860;
            
            public const int elv_undo = 2131820861;
            
            public const int elv_undo_all = 2131820862;
            
            public const int elv_undo_all_contactos = 2131820863;
            
            public const int elv_undo_contacto = 2131820864;
            
            public const int email = 2131820865;
            
            public const int email_contacto_lista = 2131820866;
            
            public const int email_login = 2131820867;
            
            public const int email_opcional = 2131820868;
            
            public const int embarcados = 2131820869;
            
            public const int english = 2131820872;
            
            public const int enviados = 2131820873;
            
            public const int enviar_comentario = 2131820874;
            
            public const int envio = 2131820875;
            
            public const int envio_domicilio = 2131820876;
            
            public const int envio_ocurre = 2131820877;
            
            public const int envio_pickup = 2131820878;
            
            public const int envio_sucursal = 2131820879;
            
            public const int en_busqueda_off = 2131820870;
            
            public const int en_busqueda_on = 2131820871;
            
            public const int errorBeneficios = 2131820880;
            
            public const int errorConfig = 2131820881;
            
            public const int errorMembresia = 2131820882;
            
            public const int errorVerificador = 2131820883;
            
            public const int error_actualizando_contactos = 2131820884;
            
            public const int error_afiliacion_calle = 2131820885;
            
            public const int error_afiliacion_ciudad = 2131820886;
            
            public const int error_afiliacion_codigo_postal = 2131820887;
            
            public const int error_afiliacion_colonia = 2131820888;
            
            public const int error_afiliacion_confirmar_password = 2131820889;
            
            public const int error_afiliacion_estado = 2131820890;
            
            public const int error_afiliacion_nombre = 2131820891;
            
            public const int error_afiliacion_numero = 2131820892;
            
            public const int error_afiliacion_password = 2131820893;
            
            public const int error_afiliacion_seleccione_colonia = 2131820894;
            
            public const int error_afiliacion_telefono = 2131820895;
            
            public const int error_afiliacion_terminos = 2131820896;
            
            public const int error_apellido_materno = 2131820897;
            
            public const int error_apellido_paterno = 2131820898;
            
            public const int error_banco = 2131820899;
            
            public const int error_borrando_contactos = 2131820900;
            
            public const int error_canceling = 2131820901;
            
            public const int error_compartir = 2131820902;
            
            public const int error_confirmar_pedido = 2131820903;
            
            public const int error_crear_contacto = 2131820904;
            
            public const int error_direccion = 2131820905;
            
            public const int error_fecha = 2131820906;
            
            public const int error_guardar_info_contacto = 2131820907;
            
            public const int error_interno = 2131820908;
            
            public const int error_invalid_mail = 2131820909;
            
            public const int error_invalid_name = 2131820910;
            
            public const int error_invalid_phone = 2131820911;
            
            public const int error_invalid_phone_length = 2131820912;
            
            public const int error_mensualidad = 2131820913;
            
            public const int error_mes = 2131820914;
            
            public const int error_noandrea = 2131820922;
            
            public const int error_nombre_tarjeta = 2131820923;
            
            public const int error_nopaypal = 2131820924;
            
            public const int error_no_apellidos = 2131820915;
            
            public const int error_no_internet = 2131820916;
            
            public const int error_no_mail = 2131820917;
            
            public const int error_no_name = 2131820918;
            
            public const int error_no_phone = 2131820919;
            
            public const int error_no_phone_no_email = 2131820920;
            
            public const int error_no_udn_selected = 2131820921;
            
            public const int error_pago = 2131820925;
            
            public const int error_paqueterias = 2131820926;
            
            public const int error_paypalpago = 2131820927;
            
            public const int error_producto_agregado_bolsa = 2131820928;
            
            public const int error_producto_pais = 2131820929;
            
            public const int error_prorroga = 2131820930;
            
            public const int error_servicio = 2131820931;
            
            public const int error_sharing_item = 2131820932;
            
            public const int error_update_contacto = 2131820933;
            
            public const int error_validar_version_payworks = 2131820934;
            
            public const int error_year = 2131820935;
            
            public const int escaneaTitulo = 2131820936;
            
            public const int espaniol = 2131820937;
            
            public const int estado = 2131820938;
            
            public const int estado_direccion = 2131820939;
            
            public const int estado_pedidos_busqueda = 2131820940;
            
            public const int estado_pedidos_nodisponible = 2131820941;
            
            public const int estado_pedidos_productos = 2131820942;
            
            public const int estado_pedidos_reservado = 2131820943;
            
            public const int estilo = 2131820944;
            
            public const int etiqueta_opcion = 2131820945;
            
            public const int expiracion = 2131820946;
            
            public const int fab_transformation_scrim_behavior = 2131820947;
            
            public const int fab_transformation_sheet_behavior = 2131820948;
            
            public const int fallback_menu_item_copy_link = 2131820949;
            
            public const int fallback_menu_item_open_in_browser = 2131820950;
            
            public const int fallback_menu_item_share_link = 2131820951;
            
            public const int faltan = 2131820952;
            
            public const int fcm_fallback_notification_channel_label = 2131820953;
            
            public const int fcm_sender_id = 2131820954;
            
            public const int fecha_anio = 2131820955;
            
            public const int fecha_campos_titulo = 2131820956;
            
            public const int fecha_campos_vacios = 2131820957;
            
            public const int fecha_compromiso = 2131820958;
            
            public const int fecha_dia = 2131820959;
            
            public const int fecha_expiracion = 2131820960;
            
            public const int fecha_mes = 2131820961;
            
            public const int fecha_pago = 2131820962;
            
            public const int fecha_titulo = 2131820963;
            
            public const int firebase_database_url = 2131820964;
            
            public const int foliorden = 2131820968;
            
            public const int folio_pago = 2131820965;
            
            public const int folio_pago_tarjeta = 2131820966;
            
            public const int folio_resumen = 2131820967;
            
            public const int forma_pago_volana = 2131820969;
            
            public const int gcm_defaultSenderId = 2131820970;
            
            public const int gcm_fallback_notification_channel_label = 2131820971;
            
            public const int glistado = 2131820972;
            
            public const int google_api_key = 2131820973;
            
            public const int google_app_id = 2131820974;
            
            public const int google_crash_reporting_api_key = 2131820975;
            
            public const int google_maps_key = 2131820976;
            
            public const int google_storage_bucket = 2131820977;
            
            public const int grafico = 2131820978;
            
            public const int guia = 2131820979;
            
            public const int guia_copiada = 2131820980;
            
            public const int guia_paqueteria = 2131820981;
            
            public const int guia_pedido = 2131820982;
            
            public const int habilitar_geolocalizacion = 2131820983;
            
            public const int hide_bottom_view_on_scroll_behavior = 2131820984;
            
            public const int hind_campo_texto_voz = 2131820985;
            
            public const int hind_volana_code = 2131820986;
            
            public const int hintVerificador = 2131820987;
            
            public const int hora = 2131820988;
            
            public const int horario_sucursal = 2131820989;
            
            public const int idpago = 2131820992;
            
            public const int idtransaccion = 2131820993;
            
            public const int id_credito = 2131820990;
            
            public const int id_transaccion = 2131820991;
            
            public const int importar_agenda = 2131820996;
            
            public const int import_promo = 2131820995;
            
            public const int impuesto = 2131820997;
            
            public const int ingresa_codigo_postal = 2131820998;
            
            public const int ingrese_direccion = 2131820999;
            
            public const int ingrese_numero = 2131821000;
            
            public const int iniciar_sesion = 2131821001;
            
            public const int iniciar_sesion_bolsa = 2131821002;
            
            public const int inicio = 2131821003;
            
            public const int instrucciones_devolucion = 2131821004;
            
            public const int intentar_de_nuevo = 2131821005;
            
            public const int internet_validacion = 2131821006;
            
            public const int intro_mensaje_pantalla_1 = 2131821007;
            
            public const int intro_mensaje_pantalla_2 = 2131821008;
            
            public const int intro_mensaje_pantalla_3 = 2131821009;
            
            public const int intro_mensaje_pantalla_4 = 2131821010;
            
            public const int intro_titulo_pantalla_1 = 2131821011;
            
            public const int intro_titulo_pantalla_2 = 2131821012;
            
            public const int intro_titulo_pantalla_3 = 2131821013;
            
            public const int intro_titulo_pantalla_4 = 2131821014;
            
            public const int ir_playstore = 2131821015;
            
            public const int item_shared = 2131821016;
            
            public const int label_camera = 2131821017;
            
            public const int label_contacto = 2131821018;
            
            public const int label_estado = 2131821019;
            
            public const int label_image = 2131821020;
            
            public const int label_language = 2131821021;
            
            public const int label_pais = 2131821022;
            
            public const int layout_item_confirmacion_pedido_descuento = 2131821023;
            
            public const int layout_item_confirmacion_pedido_descuento_cliente = 2131821024;
            
            public const int layout_item_confirmacion_pedido_descuento_producto = 2131821025;
            
            public const int leido = 2131821026;
            
            public const int leyenda_grabando_mensaje = 2131821027;
            
            public const int leyenda_mensaje_creado = 2131821028;
            
            public const int leyenda_promo = 2131821029;
            
            public const int leyenda_qr = 2131821030;
            
            public const int library_name = 2131821031;
            
            public const int listado = 2131821037;
            
            public const int lista_deseos = 2131821032;
            
            public const int lista_deseos_borrar = 2131821033;
            
            public const int lista_deseos_completa_mensaje = 2131821034;
            
            public const int lista_deseos_completa_titulo = 2131821035;
            
            public const int lista_vacia = 2131821036;
            
            public const int llama = 2131821038;
            
            public const int login = 2131821039;
            
            public const int login_afiliacion = 2131821040;
            
            public const int login_correo = 2131821041;
            
            public const int login_error = 2131821042;
            
            public const int login_error_email = 2131821043;
            
            public const int login_error_mail = 2131821044;
            
            public const int login_error_no_password = 2131821045;
            
            public const int login_error_password = 2131821046;
            
            public const int login_error_server = 2131821047;
            
            public const int login_ingresar = 2131821048;
            
            public const int login_ingresar_con = 2131821049;
            
            public const int login_label_condicion = 2131821050;
            
            public const int login_nombre_mensaje = 2131821051;
            
            public const int login_numero_afiliacion = 2131821052;
            
            public const int login_numero_afiliacion_hint = 2131821053;
            
            public const int lunes_viernes = 2131821054;
            
            public const int main = 2131821055;
            
            public const int mapa = 2131821056;
            
            public const int mas_info = 2131821057;
            
            public const int material = 2131821058;
            
            public const int maximo_imagenes_alcanzado = 2131821059;
            
            public const int membresiaTitulo = 2131821060;
            
            public const int mensaje_bienvenida = 2131821061;
            
            public const int mensaje_cambio_zona = 2131821062;
            
            public const int mensaje_cancelar_click_collect = 2131821063;
            
            public const int mensaje_catidadproductosbolsa = 2131821064;
            
            public const int mensaje_catidadxalternativa = 2131821065;
            
            public const int mensaje_enviado_correcto = 2131821066;
            
            public const int mensaje_error = 2131821067;
            
            public const int mensaje_error_cobro_tarjeta = 2131821068;
            
            public const int mensaje_error_cobro_tarjeta_pago_seguro = 2131821069;
            
            public const int mensaje_error_playstore = 2131821070;
            
            public const int mensaje_final_devolucion_mx = 2131821072;
            
            public const int mensaje_final_devolucion_usa = 2131821073;
            
            public const int mensaje_nointernet_bolsa = 2131821074;
            
            public const int mensaje_pago_seguro_1 = 2131821075;
            
            public const int mensaje_pago_seguro_2 = 2131821076;
            
            public const int mensaje_pago_seguro_codigo = 2131821077;
            
            public const int mensaje_pago_seguro_error = 2131821078;
            
            public const int mensaje_pais_zona_precios = 2131821079;
            
            public const int mensaje_promo_error = 2131821080;
            
            public const int mensaje_reserva_similar_primera = 2131821081;
            
            public const int mensaje_reserva_similar_segunda = 2131821082;
            
            public const int Mensaje_snackbar_permisos = 2131820549;
            
            public const int mensaje_unidades = 2131821083;
            
            public const int mensaje_volver_autenticarse = 2131821084;
            
            public const int mensualidades = 2131821085;
            
            public const int menu_grid_chico = 2131821086;
            
            public const int menu_grid_grande = 2131821087;
            
            public const int menu_lista = 2131821088;
            
            public const int mes = 2131821089;
            
            public const int message_references_oxxo_fail = 2131821090;
            
            public const int message_references_oxxo_ok = 2131821091;
            
            public const int metodo_envio = 2131821092;
            
            public const int metodo_pago = 2131821093;
            
            public const int modelo = 2131821094;
            
            public const int modeloTitulo = 2131821095;
            
            public const int modificar_direccion = 2131821096;
            
            public const int moneda = 2131821097;
            
            public const int monto_credito = 2131821098;
            
            public const int monto_oxxo = 2131821099;
            
            public const int motivo_defecto_datos = 2131821100;
            
            public const int motivo_rechazo = 2131821101;
            
            public const int movimientos = 2131821102;
            
            public const int msg_devolver_productos = 2131821103;
            
            public const int msg_eliminar_cuenta = 2131821104;
            
            public const int msg_kill_app = 2131821105;
            
            public const int mtrl_chip_close_icon_content_description = 2131821106;
            
            public const int newsletter_inscrito = 2131821107;
            
            public const int newsletter_no_inscrito = 2131821108;
            
            public const int newsletter_subscribirse = 2131821109;
            
            public const int newsletter_titulo = 2131821110;
            
            public const int no = 2131821111;
            
            public const int nombre = 2131821134;
            
            public const int nombre_apellido = 2131821135;
            
            public const int nombre_atajo_bolsa = 2131821136;
            
            public const int nombre_atajo_bolsa_long = 2131821137;
            
            public const int nombre_atajo_catalogo = 2131821138;
            
            public const int nombre_atajo_catalogo_long = 2131821139;
            
            public const int nombre_atajo_notificacion = 2131821140;
            
            public const int nombre_atajo_notificacion_long = 2131821141;
            
            public const int nombre_atajo_seguimiento = 2131821142;
            
            public const int nombre_atajo_seguimiento_long = 2131821143;
            
            public const int nombre_calle = 2131821144;
            
            public const int nombre_contacto_lista = 2131821145;
            
            public const int nombre_promo = 2131821146;
            
            public const int nombre_tarjeta = 2131821147;
            
            public const int nombre_tarjetahabiente = 2131821148;
            
            public const int notificacion_eliminada = 2131821149;
            
            public const int notification = 2131821150;
            
            public const int no_app_installed = 2131821112;
            
            public const int no_artiuclos = 2131821113;
            
            public const int no_autorizacion_tarjeta = 2131821114;
            
            public const int no_busquedaCF = 2131821115;
            
            public const int no_disponible_off = 2131821116;
            
            public const int no_disponible_on = 2131821117;
            
            public const int no_imagen_share = 2131821118;
            
            public const int no_leido = 2131821119;
            
            public const int no_mostrar_voz = 2131821120;
            
            public const int no_prorroga_plural = 2131821121;
            
            public const int no_prorroga_singular = 2131821122;
            
            public const int no_puede_cancelacion = 2131821123;
            
            public const int no_puede_pagar = 2131821124;
            
            public const int no_puede_prorroga = 2131821125;
            
            public const int no_results = 2131821126;
            
            public const int no_results_bolsa = 2131821127;
            
            public const int no_talla = 2131821128;
            
            public const int no_tiene_espacio_1 = 2131821129;
            
            public const int no_tiene_espacio_2 = 2131821130;
            
            public const int no_tiene_espacio_3 = 2131821131;
            
            public const int no_tiene_internet = 2131821132;
            
            public const int no_tiene_internet_wifi = 2131821133;
            
            public const int num_pedido_titulo = 2131821151;
            
            public const int numero_afiliacion_invalido = 2131821152;
            
            public const int numero_estrealla = 2131821153;
            
            public const int numero_ext = 2131821154;
            
            public const int numero_intentos = 2131821155;
            
            public const int numero_intentosCF = 2131821156;
            
            public const int numero_intentos_fecha = 2131821157;
            
            public const int numero_interior = 2131821158;
            
            public const int numero_tajeta = 2131821159;
            
            public const int objetivoMes = 2131821160;
            
            public const int ok = 2131821161;
            
            public const int opcionOne = 2131821162;
            
            public const int opcionTwo = 2131821163;
            
            public const int opcion_voz_disponible_ayuda = 2131821164;
            
            public const int open_drawer = 2131821165;
            
            public const int open_image_oxxo_references = 2131821166;
            
            public const int oxxo_pay = 2131821167;
            
            public const int pagado = 2131821168;
            
            public const int pagar_ahora_alerta_plural = 2131821169;
            
            public const int pagar_ahora_alerta_singular = 2131821170;
            
            public const int pagar_ahora_opcion = 2131821171;
            
            public const int pagar_con_documento = 2131821172;
            
            public const int pagar_despues_opcion = 2131821173;
            
            public const int pago_mensualidades = 2131821174;
            
            public const int pago_title = 2131821175;
            
            public const int pago_unico = 2131821176;
            
            public const int pais = 2131821177;
            
            public const int paqueteria = 2131821178;
            
            public const int paqueterias = 2131821179;
            
            public const int password_toggle_content_description = 2131821181;
            
            public const int path_password_eye = 2131821182;
            
            public const int path_password_eye_mask_strike_through = 2131821183;
            
            public const int path_password_eye_mask_visible = 2131821184;
            
            public const int path_password_strike_through = 2131821185;
            
            public const int pass_login = 2131821180;
            
            public const int paypal = 2131821186;
            
            public const int paypal_versionodisponible = 2131821187;
            
            public const int pedido = 2131821188;
            
            public const int pedido_correcto = 2131821189;
            
            public const int pedido_detalle = 2131821190;
            
            public const int pedido_error = 2131821191;
            
            public const int pedido_header_lbl = 2131821192;
            
            public const int pendiente_pago = 2131821193;
            
            public const int permiso_microfono = 2131821194;
            
            public const int permitir_envio_domicilio = 2131821195;
            
            public const int pesos_mexicanos = 2131821196;
            
            public const int politicas_pago = 2131821197;
            
            public const int politicas_privacidad = 2131821198;
            
            public const int por_stellar = 2131821199;
            
            public const int por_stellarMas = 2131821200;
            
            public const int precio_total = 2131821202;
            
            public const int precio_unitario = 2131821203;
            
            public const int preferencias = 2131821205;
            
            public const int preferencia_envio_actualizada = 2131821204;
            
            public const int pregunta_cerrar_sesion = 2131821206;
            
            public const int pregunta_confirmar_cancelacion = 2131821207;
            
            public const int pregunta_confirmar_eliminar_contacto = 2131821208;
            
            public const int pregunta_confirmar_pedido = 2131821209;
            
            public const int pregunta_confirmar_pedido_single = 2131821210;
            
            public const int pregunta_confirmar_pedido_titulo = 2131821211;
            
            public const int pregunta_confirmar_prorroga = 2131821212;
            
            public const int pregunta_pagar_productos = 2131821213;
            
            public const int preProductoTitulo = 2131821201;
            
            public const int privacidad = 2131821214;
            
            public const int privacidad_single = 2131821215;
            
            public const int producto = 2131821216;
            
            public const int ProductoBusqueda = 2131820550;
            
            public const int productosingular = 2131821224;
            
            public const int productos_busqueda = 2131821221;
            
            public const int productos_confirmar = 2131821222;
            
            public const int productos_seguimiento = 2131821223;
            
            public const int producto_agotado = 2131821217;
            
            public const int producto_agregado_bolsa = 2131821218;
            
            public const int producto_no_disponible = 2131821219;
            
            public const int producto_tallas_cargando = 2131821220;
            
            public const int progress_action_login = 2131821225;
            
            public const int progress_val = 2131821226;
            
            public const int progress_wait = 2131821227;
            
            public const int project_id = 2131821228;
            
            public const int promocion = 2131821229;
            
            public const int promocionVerificador = 2131821230;
            
            public const int recibidos = 2131821231;
            
            public const int recibir_pedido = 2131821232;
            
            public const int recuperar_password = 2131821233;
            
            public const int redDesc = 2131821234;
            
            public const int redTitulo = 2131821235;
            
            public const int referencia_descargada_correcta = 2131821236;
            
            public const int referencia_descargada_error = 2131821237;
            
            public const int referencia_pago = 2131821238;
            
            public const int refrescar = 2131821239;
            
            public const int regalo_nodisponible = 2131821240;
            
            public const int registrarse = 2131821241;
            
            public const int reintentar = 2131821242;
            
            public const int rejected = 2131821243;
            
            public const int requerido = 2131821244;
            
            public const int requiere_factura = 2131821245;
            
            public const int reservados = 2131821248;
            
            public const int reservado_off = 2131821246;
            
            public const int reservado_on = 2131821247;
            
            public const int resumen_promocion = 2131821249;
            
            public const int revisar_productos = 2131821250;
            
            public const int sabados = 2131821251;
            
            public const int saldos_favor = 2131821252;
            
            public const int saldos_favor_title = 2131821253;
            
            public const int search_menu_title = 2131821254;
            
            public const int seguimiento_mensaje_cambios_precio = 2131821255;
            
            public const int seleccionar_direccion_cliente = 2131821260;
            
            public const int seleccionar_opcion = 2131821261;
            
            public const int seleccionar_pais = 2131821262;
            
            public const int seleccionar_promocion = 2131821263;
            
            public const int seleccionar_todo = 2131821264;
            
            public const int seleccione_banco = 2131821265;
            
            public const int seleccione_opcion = 2131821266;
            
            public const int seleccione_paq = 2131821267;
            
            public const int seleccione_promo = 2131821268;
            
            public const int seleccione_promocion = 2131821269;
            
            public const int seleccione_un_producto = 2131821270;
            
            public const int seleccion_limpiar = 2131821256;
            
            public const int seleccion_similar = 2131821257;
            
            public const int seleccion_talla = 2131821258;
            
            public const int seleccion_todos = 2131821259;
            
            public const int select_a_client = 2131821271;
            
            public const int select_a_producto = 2131821272;
            
            public const int select_take_picture = 2131821273;
            
            public const int si = 2131821274;
            
            public const int similares_reservados = 2131821277;
            
            public const int similar_check = 2131821275;
            
            public const int similar_no_disponible = 2131821276;
            
            public const int sinresultados_busqueda = 2131821279;
            
            public const int sin_resultados_bolsa = 2131821278;
            
            public const int sizes = 2131821280;
            
            public const int sizes_rango = 2131821281;
            
            public const int sku_titulo = 2131821282;
            
            public const int smp = 2131821283;
            
            public const int solicitud = 2131821284;
            
            public const int solo_busqueda = 2131821285;
            
            public const int solo_oferta = 2131821286;
            
            public const int splash_descargando = 2131821287;
            
            public const int splash_documentos = 2131821288;
            
            public const int status_bar_notification_info_overflow = 2131821289;
            
            public const int Subtitulo_producto_similar = 2131820551;
            
            public const int subtitulo_toolbar = 2131821290;
            
            public const int subtotal = 2131821291;
            
            public const int subtotalPromoTitulo = 2131821292;
            
            public const int subtotalTitulo = 2131821293;
            
            public const int sucursales = 2131821294;
            
            public const int tacon = 2131821295;
            
            public const int tallaTitulo = 2131821296;
            
            public const int tamanio_imagen = 2131821297;
            
            public const int tarjeta = 2131821298;
            
            public const int tarjeta_no_valida = 2131821299;
            
            public const int tax = 2131821300;
            
            public const int telefono = 2131821301;
            
            public const int telefonos = 2131821305;
            
            public const int telefonos_sap = 2131821306;
            
            public const int telefono_contacto_lista = 2131821302;
            
            public const int telefono_mapa = 2131821303;
            
            public const int telefono_sap = 2131821304;
            
            public const int terminos = 2131821307;
            
            public const int terminos_condiciones_url_mx = 2131821308;
            
            public const int terminos_condiciones_url_usa = 2131821309;
            
            public const int terminos_single = 2131821310;
            
            public const int textoBotonEntregaProducto = 2131821311;
            
            public const int textoBotonRegistroVenta = 2131821312;
            
            public const int texto_agrega_stellar = 2131821313;
            
            public const int texto_compartir_url = 2131821314;
            
            public const int texto_contenido_dialogo_voz = 2131821315;
            
            public const int texto_elegir_producto_stellar = 2131821316;
            
            public const int texto_mantener_presionado_voz = 2131821317;
            
            public const int texto_monto_pago_oxxo = 2131821318;
            
            public const int texto_reiniciar = 2131821319;
            
            public const int texto_unidades_stellar = 2131821320;
            
            public const int tienda_linea = 2131821321;
            
            public const int titleConf = 2131821322;
            
            public const int title_aplicado = 2131821323;
            
            public const int title_cancelado = 2131821324;
            
            public const int title_cargos_cancelacion = 2131821325;
            
            public const int title_catalogo = 2131821326;
            
            public const int title_categories = 2131821327;
            
            public const int title_compras_mensuales = 2131821328;
            
            public const int title_compras_mensuales_layout = 2131821329;
            
            public const int title_compras_mensuales_listado = 2131821330;
            
            public const int title_consultas = 2131821331;
            
            public const int title_dialogo_folio = 2131821332;
            
            public const int title_disponibles = 2131821333;
            
            public const int title_editar_contacto = 2131821334;
            
            public const int title_get_account = 2131821335;
            
            public const int title_graficos = 2131821336;
            
            public const int title_languages = 2131821337;
            
            public const int title_login = 2131821338;
            
            public const int title_perfil = 2131821339;
            
            public const int title_pick_image = 2131821340;
            
            public const int title_pick_udn = 2131821341;
            
            public const int title_saldos_a_favor = 2131821342;
            
            public const int title_seguimiento_pedidos = 2131821343;
            
            public const int titulo = 2131821344;
            
            public const int tituloAP = 2131821345;
            
            public const int tituloObjetivo = 2131821346;
            
            public const int titulo_bolsa_compras = 2131821347;
            
            public const int titulo_cancelacion = 2131821348;
            
            public const int titulo_compromiso = 2131821349;
            
            public const int titulo_contactos = 2131821350;
            
            public const int titulo_datos = 2131821351;
            
            public const int titulo_datosTarjeta = 2131821352;
            
            public const int titulo_datos_personales = 2131821353;
            
            public const int titulo_dialogo_notificacion = 2131821354;
            
            public const int titulo_eliminar_deseo = 2131821355;
            
            public const int titulo_entregado = 2131821356;
            
            public const int titulo_error = 2131821357;
            
            public const int titulo_estatus_recibido_contenedor = 2131821358;
            
            public const int titulo_evidencia = 2131821359;
            
            public const int titulo_fecha_login = 2131821360;
            
            public const int titulo_fecha_login_dialogo = 2131821361;
            
            public const int titulo_fecha_login_dialogo_anio = 2131821362;
            
            public const int titulo_fecha_login_dialogo_dia = 2131821363;
            
            public const int titulo_fecha_login_dialogo_mes = 2131821364;
            
            public const int titulo_fecha_login_intentos = 2131821365;
            
            public const int titulo_guias = 2131821366;
            
            public const int titulo_importe_restante = 2131821367;
            
            public const int titulo_lista_deseos = 2131821368;
            
            public const int titulo_mensaje_fecha_login = 2131821370;
            
            public const int titulo_mensaje_fecha_login_intentos = 2131821371;
            
            public const int titulo_mensaje_promo_error = 2131821372;
            
            public const int titulo_mensaje_sin_similar = 2131821373;
            
            public const int titulo_mensaje_voz_1 = 2131821374;
            
            public const int titulo_mensaje_voz_2 = 2131821375;
            
            public const int titulo_mensaje_voz_dialogo = 2131821376;
            
            public const int titulo_menu_cliente_agregar = 2131821377;
            
            public const int titulo_menu_cliente_seleccionar = 2131821378;
            
            public const int titulo_mercado_pago = 2131821379;
            
            public const int titulo_metodo_envio_pago = 2131821380;
            
            public const int titulo_notificaciones = 2131821382;
            
            public const int titulo_no_entregado = 2131821381;
            
            public const int titulo_pagar = 2131821383;
            
            public const int titulo_pago_seguro = 2131821384;
            
            public const int titulo_pago_tarjeta = 2131821385;
            
            public const int titulo_pedidos = 2131821386;
            
            public const int titulo_productos = 2131821388;
            
            public const int titulo_producto_similar = 2131821387;
            
            public const int titulo_promociones = 2131821390;
            
            public const int titulo_promo_error = 2131821389;
            
            public const int titulo_prorroga = 2131821391;
            
            public const int titulo_recordatorios = 2131821392;
            
            public const int titulo_referencia_oxxo = 2131821393;
            
            public const int titulo_reserva_similar_mensaje = 2131821394;
            
            public const int titulo_similar_dialogo = 2131821395;
            
            public const int titulo_stellar = 2131821396;
            
            public const int titulo_subcategoria = 2131821397;
            
            public const int titulo_sucursales = 2131821398;
            
            public const int titulo_ventas = 2131821399;
            
            public const int toast_contacts_updated = 2131821400;
            
            public const int toast_user_updated = 2131821401;
            
            public const int todos_prorroga_seleccionados = 2131821402;
            
            public const int totalTitulo = 2131821403;
            
            public const int total_a_pagar = 2131821404;
            
            public const int total_descto = 2131821405;
            
            public const int total_extra = 2131821406;
            
            public const int total_pago = 2131821407;
            
            public const int ubicacion = 2131821408;
            
            public const int ubicacion_actual = 2131821409;
            
            public const int ultimas_unidades = 2131821410;
            
            public const int ultimos_cuatro_meses = 2131821412;
            
            public const int ultimos_dos_meses = 2131821413;
            
            public const int ultimos_tres_meses = 2131821414;
            
            public const int ultimo_mes = 2131821411;
            
            public const int url_paqueteria_mx = 2131821415;
            
            public const int url_paqueteria_usa = 2131821416;
            
            public const int user_friendly_error_message = 2131821417;
            
            public const int vacio_codigo_seguridad = 2131821418;
            
            public const int vacio_numero_tarjeta = 2131821419;
            
            public const int validacion_mensaje = 2131821420;
            
            public const int validar_codigo_postal = 2131821421;
            
            public const int valor_no_valido = 2131821422;
            
            public const int vercatalago = 2131821424;
            
            public const int ver_similares = 2131821423;
            
            public const int verificadorTitulo = 2131821426;
            
            public const int version_1 = 2131821427;
            
            public const int version_2 = 2131821428;
            
            public const int version_3 = 2131821429;
            
            public const int version_4 = 2131821430;
            
            public const int version_actual = 2131821431;
            
            public const int vigenciaTitulo = 2131821432;
            
            public const int vistas = 2131821433;
            
            public const int wallet_buy_button_place_holder = 2131821434;
            
            public const int ws_action_drawer_content_description = 2131821435;
            
            public const int ws_navigation_drawer_content_description = 2131821436;
            
            public const int xenviar = 2131821437;
        }
    }
}

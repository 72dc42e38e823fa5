/*
 * Integer enumerations for orders, returns, payments, products, customers and display modes. Many
 * members are aliases that share another member's value, some point forward to members declared
 * later, and declaration order often differs from numeric order.
 */
namespace NorvaTor.Core.Negocio
{
    namespace Enumerados
    {
        /// <summary>
        /// Only two distinct values exist, 1 and 2. Unidades, UNIDADES_POR_PRODUCTO and
        /// CantidadXAlternativa compare equal, and ToString on a shared value may return any of its
        /// names.
        /// </summary>
        public enum EnumTipoCantidadBolsa
        {
            CantidadXAlternativa = 0x01,
            Unidades = CantidadXAlternativa,
            /// <summary>
            /// This refers forward to CantidadAlternativasBolsa; C# resolves enum members by name
            /// within the type, so declaration order does not matter as long as no cycle forms.
            /// </summary>
            Alternativas = CantidadAlternativasBolsa,
            UNIDADES_POR_PRODUCTO = CantidadXAlternativa,
            TOTAL_ARTICULOS_BOLSA = CantidadAlternativasBolsa,
            CantidadBolsa = CantidadAlternativasBolsa,
            CantidadAlternativasBolsa = 2
        }

        /// <summary>
        /// The hex literals are plain codes, not bit flags: Reprocesado (5) equals
        /// EnProceso|Cancelado numerically but names its own state, and Denegada is 3 though
        /// declared last.
        /// </summary>
        public enum EnumEstatusDevolucion
        {
            PermiteDevolucion = 0x0,
            EnProceso = 0x1,
            Devuelto = 0x2,
            Cancelado = 0x4,
            Reprocesado = 0x5,
            Denegada = 0x3
        }

        /// <summary>
        /// Twelve distinct values back the twenty-three names. For example, PromocionDestacada and
        /// EnBusqueda are both 1, so once stored they cannot be told apart.
        /// </summary>
        public enum EnumEstatusPedidos
        {
            EnBusqueda = 0x1,
            EnCamino = 0x2,
            Recibida = 0x3,
            Reservada = 0x8,
            PendientePago = 0x9,
            Pagada = 0xA,
            Embarcado = 0xB,
            ExistenciasInmediatas = Reservada,
            PromocionDestacada = EnBusqueda,
            PedidoEnCreacion = PendientePago,
            ProgramacionProductos = Pagada,
            PedidoEnCapturaCC = RecibidoContenedor,
            PedidoIntegradoATienda = EnCamino,
            PedidoIntegradoAEntregaDomicilio = Embarcado,
            PreciosMayoreo = Recibida,
            /// <summary>
            /// This alias and GuiaGenerada both hold 0, the enum default, so an unassigned field
            /// reads as either name.
            /// </summary>
            PicoPlaca = GuiaGenerada,
            GuiaGenerada = 0x0,
            Proceso = PendientePago,
            noAplicados = 0x1C,
            porPagar = Reservada,
            porVencer = 0x1E,
            sinPagar = 0x1F,
            RecibidoContenedor = 0x10
        }

        /// <summary>
        /// Values are not month counts: each UltimosN member holds N minus one (UltimosSeisMeses is
        /// 5), and MesActual is 6.
        /// </summary>
        public enum EnumHistoricoMes
        {
            UltimoMes = 0,
            UltimosDosMeses = 1,
            UltimosTresMeses = 2,
            UltimosSeisMeses = 5,
            MesActual = 6,
            UltimosCuatroMeses = 3
        }

        /// <summary>
        /// SIMILAR and TIPO_PRODUCTO_SIMILAR point forward to ProductoSimilarModelo and equal 3,
        /// while BASE, Reservado and Reserva all equal 1.
        /// </summary>
        public enum EnumTipoProducto
        {
            ProductoReservado = 0x1,
            ProductoSimilarTalla = 0x02,
            BASE = ProductoReservado,
            Reservado = ProductoReservado,
            Reserva = ProductoReservado,
            SIMILAR = ProductoSimilarModelo,
            TIPO_PRODUCTO_TALLA = ProductoSimilarTalla,
            TIPO_PRODUCTO_SIMILAR = ProductoSimilarModelo,
            Armado = 4,
            Descatalogado = 5,
            ProductoSimilarModelo = 0x03
        }

        public enum EstandarTalla
        {
            Mexico = 0,
            USA = 1
        }

        public enum EstatusOrdenPago
        {
            Ninguno = 0,
            // Canceladas.
            Cancelada = 1,
            // Pendientes Pago.
            PagoPendiente = 2,
            // Pagadas.
            Pagada = 3,
            // Impresas.
            Impreso = 4,
            // Por Embarcar.
            PorEmbarcar = 5,
            // Embarcadas.
            Embarcada = 6,
            // Negada por pago contra entrega
            Negada = 7,
            Extraviada = 8
        }

        /// <summary>
        /// TarjetaCredito, BBVA and Linea all equal TarjetaBancaria (1); 8 and 10 are unused, and
        /// MercadoPago jumps to 34.
        /// </summary>
        public enum FormaPagoOrden
        {
            Ninguno = 0,
            TarjetaBancaria = 1,
            DepositoBancario = 2,
            PagoConDocumentos = 3,
            PagoOxxo = 4,
            PagoPaypal = 5,
            PagoCredito = 6,
            TarjetaCredito = TarjetaBancaria,
            OxxoPay = PagoOxxo,
            Paypal = PagoPaypal,
            Credito = PagoCredito,
            ContraEntrega = 7,
            BBVA = TarjetaBancaria,
            Khipu = 9,
            Linea = TarjetaBancaria,
            PagarDespues = 11,
            TransferenciaBancaria = 12,
            CreditoVolanaCliente = 13,
            MercadoPago = 34
        }

        public enum MediosPago
        {
            INTEGRIDAD = 0,
            MedioPago1 = 1,
            MedioPago2 = 2,
            MedioPago3 = 3,
            MedioPago4 = 4,
            MedioPago5 = 5,
            MedioPago6 = 6,
            NORVATOR = 7,
            MedioPago8 = 8,
            MedioPago9 = 9,
            MedioPago10 = 10,
            MedioPago11 = 11,
            NORVATOR_CCI_MX = 12
        }

        public enum PaisPayPal
        {
            MXN = 1,
            USD = 2
        }

        /// <summary>
        /// Ninguno (0) is the default, so a ValidarVersionDto whose platform is never set carries
        /// Ninguno; ANDROID is an alias of Android.
        /// </summary>
        public enum PlataformaMovil
        {
            Ninguno = 0,
            Android = 1,
            ANDROID = Android,
            iOS = 2
        }

        public enum ResultadoCargoTarjeta
        {
            None = 0,
            AplicoCargo = 1,
            NoAplicoCargo = 2,
            CargoIndefinido = 3
        }

        /// <summary>
        /// The range includes a negative code, -2, below None.
        /// </summary>
        public enum ResultadoReservadoAlternativa
        {
            MensajeMaximoAlternativasIU = -2,
            None = 0,
            OK = 1,
            Error = 2,
            YaExiste = 3,
            NegadoBusqueda = 4,
            NegadoNoBusqueda = 5,
            MensajeSimilar = 6,
            ReservadoForaneo = 7
        }

        /// <summary>
        /// Neither member is 0, so default(Sexo) matches no named value and prints as a number.
        /// </summary>
        public enum Sexo
        {
            Femenino = 0x46,
            Masculino = 0x4D
        }

        public enum TipoCliente
        {
            Todos = 0,
            Local = 1,
            Mayorista = 2,
            Distribuidor = 3,
            Prospecto = 4,
            Foraneo = 5,
            Empleado = 6,
            Publicidad = 7,
            Relaciones = 8,
            Consumidor = 9,
            CSATercero = 10,
            NoEstrella = 12,
            Adicional = 11
        }

        /// <summary>
        /// Filtro is 3, numerically between Material (2) and Talla (4), though declared last;
        /// material is a lower-case alias of Material.
        /// </summary>
        public enum TipoDatoObtener
        {
            Nombre = 0,
            Color = 1,
            Material = 2,
            material = Material,
            Talla = 4,
            categoriaString = 5,
            subCategoriaString = 6,
            descripcion = 7,
            Filtro = 3
        }

        public enum TipoDialogoDireccion
        {
            GridGrande = 0,
            GridChico = 1
        }

        /// <summary>
        /// No member is 0, so default(TipoDireccion) falls outside the named values.
        /// </summary>
        public enum TipoDireccion
        {
            Domicilio = 1,
            Envio = 2,
            Facturación = 3
        }

        public enum TipoDispositivo
        {
            Desktop = 0,
            Mobile = 1,
            Tablet = 2,
            Movil = Mobile,
            TV = 3
        }

        /// <summary>
        /// pickup refers forward to PickUp, whose value 4 sits between Ocurre (3) and
        /// EncargoEspecial (5) though PickUp is declared last.
        /// </summary>
        public enum TipoEntrega
        {
            Integridad = 0,
            Domicilio = 1,
            Sucursal = 2,
            Ocurre = 3,
            EncargoEspecial = 5,
            Paqueteria = 6,
            pickup = PickUp,
            PickUp = 4
        }

        /// <summary>
        /// Ten names map to five values (0 to 4); Vacia (4) comes before ListaInicial (3) in
        /// declaration order.
        /// </summary>
        public enum TipoListaMostrar
        {
            GridGrande = 0,
            GridChico = 1,
            Lista = 2,
            Grid = GridGrande,
            GridSmall = GridChico,
            Grid_Grande = GridGrande,
            Grid_Chico = GridChico,
            lista = Lista,
            Vacia = 4,
            ListaInicial = 3
        }

        /// <summary>
        /// No member is 0. TARJETA and Banorte alias TarjetaCredito (1), MERCADOPAGO refers forward
        /// to MercadoPago (5), and 6 is unused.
        /// </summary>
        public enum TipoPago
        {
            TarjetaCredito = 1,
            PayPal = 2,
            OxxoPay = 3,
            Volana = 4,
            TARJETA = TarjetaCredito,
            PAYPAL = PayPal,
            OXXOPAY = OxxoPay,
            VOLANA = Volana,
            MERCADOPAGO = MercadoPago,
            Banorte = TarjetaCredito,
            Credito = 7,
            PagarDespues = 8,
            MercadoPago = 5
        }

        /// <summary>
        /// Codes are not sequential: AmericanExpress 3, Mastercard 5, Visa 14, VisaMasterCard 15.
        /// </summary>
        public enum TipoTarjeta
        {
            Integridad = 0,
            Mastercard = 5,
            AmericanExpress = 3,
            VisaMasterCard = 15,
            Visa = 14
        }

        public enum TipoTelefono
        {
            Nulo = 0,
            Domicilio = 1,
            Recados = 2,
            Oficina = 3,
            Localizador = 4,
            Celular = 5,
            EMail = 6,
            Faximil = 7
        }

        public enum TipoUsuario
        {
            SinAutenticar = 0,
            OtroAutenticado = 1,
            Estrella = 2
        }

        /// <summary>
        /// Members take the implicit values 0, 1 and 2 in declaration order.
        /// </summary>
        public enum ViewType
        {
            Large,
            Medium,
            List
        }
    }
}

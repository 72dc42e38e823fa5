/*
 * Fetches card installment promotions for the signed-in user's business unit and trims a caller's
 * list of monthly-payment options to the terms the promotions service accepts. A lazily created
 * singleton holds the service client. ObtenerMSI stores the accepted terms, commission rows and
 * confirmation message in static properties and the coupon benefits in listaPromosFinal, so these
 * reflect only the last call. ValidarDocumentosMeses can seed an empty list with a one-month
 * option. The remaining classes are the shapes of the service reply and of promotion details.
 */
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    public class AdministradorPromociones
    {
        private AdministradorPromociones()
        {
            servicioPromociones = new ServicioPromociones();
        }

        public static string UltimoMensajeError { get; private set; }

        public static AdministradorPromociones Instance
        {
            get
            {
                // The lock makes concurrent first reads build one instance. Every read also clears
                // UltimoMensajeError, so read the error before touching Instance again.
                lock (padlock)
                {
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorPromociones();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Returns the same list it receives. Only an empty list gets a one-month entry for
        /// claveBanco and the current user's business unit. A null list comes back null, because
        /// null?.Count == 0 is false.
        /// </summary>
        public List<MensualidadBancoDto> ValidarDocumentosMeses(List<MensualidadBancoDto> msiDoc, int claveBanco)
        {
            if (msiDoc?.Count == 0)
            {
                var mensualidad = new MensualidadBancoDto
                {
                    ClaveBanco = claveBanco,
                    Mensualidad = 1,
                    UnidadDeNegocio = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente
                };
                msiDoc.Add(mensualidad);
            }
            return msiDoc;
        }

        private static int ClaveBancoLocal { get; set; }
        private static List<string> listaMensualidadesConsulta { get; set; }
        public List<BeneficioCuponDto> listaPromosFinal { get; set; }
        public static List<ComisionesMensualidadDto> ListaMensualidadesComision { get; set; }
        public static string MensajePagoTarjeta { get; set; }

        /// <summary>
        /// Returns the caller's own list with unsupported terms removed. It returns null when the
        /// user is not authenticated, the reply is missing or not valid, the reply has no term
        /// list, or any step throws. Failures are only written to the console.
        /// </summary>
        public async Task<List<MensualidadBancoDto>> ObtenerMSI(List<MensualidadBancoDto> msiDoc, int claveBanco, decimal monto)
        {
            try
            {
                PromocionesFormasPagoRespuestaDto dt = null;
                listaPromosFinal = new List<BeneficioCuponDto>();

                if (!AdministradorUsuarios.Instance.Autenticado)
                {
                    throw new Exception("El usuario no estáutenticado.");
                }

                dt = await servicioPromociones.ConsultarPromocionesFormasPago(AdministradorUsuarios.Instance.UsuarioActual.UdnCliente, claveBanco, monto, 1);

                if (dt != null && dt.EstatusProceso == EstatusProceso.Valido)
                {
                    listaMensualidadesConsulta = dt.ListaPromocionesPlanPagos;
                    ListaMensualidadesComision = dt.ListaComisionesPromocion;
                    MensajePagoTarjeta = dt.MensajeConfirmacion;

                    // An empty term list is read as one-month only, so the filter below keeps just
                    // single-payment entries.
                    if (listaMensualidadesConsulta?.Count == 0)
                    {
                        listaMensualidadesConsulta.Add("1");
                    }
                }
                else
                {
                    // Only an Invalido status records the service message in UltimoMensajeError. A
                    // null reply throws the fallback text.
                    if (dt?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = dt.MensajeProceso;
                    }
                    throw new Exception(dt?.MensajeProceso ?? "Error al consultar promociones formas pago");
                }

                var newMsiDoc = new List<MensualidadBancoDto>();
                // newMsiDoc is the same object as msiDoc, so removals change the caller's list.
                // The ToList below iterates a snapshot so that removing inside the loop is
                // allowed.
                newMsiDoc = msiDoc;
                if (listaMensualidadesConsulta?.Count > 0)
                {

                    foreach (var mensualidad in newMsiDoc.ToList())
                    {
                        var res = listaMensualidadesConsulta.Where(x => x == mensualidad.Mensualidad.ToString()).FirstOrDefault();

                        // Terms are matched as text. For example, service terms "3" and "6" with
                        // entries 1, 3 and 12 leave 1 and 3. Entry 1 stays even when absent,
                        // because only terms above one are removed.
                        if (string.IsNullOrEmpty(res) && mensualidad.Mensualidad > 1)
                        {
                            msiDoc.Remove(mensualidad);
                        }
                    }

                    // A null coupon list makes AddRange throw, which reaches the catch and yields
                    // null.
                    this.listaPromosFinal.AddRange(dt.ListaPromocionesCupones);
                    return msiDoc;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en AdministradorPromociones -> ConsultarPromocionesFormasPago: {ex.Message}");
            }
            return null;
        }

        private static AdministradorPromociones instance = null;
        private static readonly object padlock = new object();
        private ServicioPromociones servicioPromociones;
    }

    /// <summary>
    /// Status and MensajeProceso come from the DtoRespuesta base. The accepted installment terms
    /// arrive as strings.
    /// </summary>
    public class PromocionesFormasPagoRespuestaDto : DtoRespuesta
    {
        [DataMember]
        public List<string> ListaPromocionesPlanPagos { get; set; }

        [DataMember]
        public List<BeneficioCuponDto> ListaPromocionesCupones { get; set; }

        [DataMember]
        public List<ComisionesMensualidadDto> ListaComisionesPromocion { get; set; }

        [DataMember]
        public string MensajeConfirmacion { get; set; }
    }

    public class DetallePromocionAplicadaDto
    {
        [DataMember()]
        public string NombrePromocion { get; set; }

        [DataMember]
        public string PorcentajeDescuento { get; set; }

        [DataMember]
        public decimal ImporteDescuento { get; set; }

        [DataMember]
        public int OrdenAplicacion { get; set; }
    }

    public class PromocionAplicadaDto
    {
        [DataMember()]
        public string Code { get; set; }

        [DataMember]
        public int Unidades { get; set; }

        [DataMember]
        public List<DetallePromocionAplicadaDto> ListaDetallePromociones { get; set; }
    }

    public class BeneficioCuponDto
    {
        [DataMember]
        public string TipoCupon { get; set; }
        public int CantidadOtorgar { get; set; }
        public int DiasVigencia { get; set; }
        [DataMember]
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// One commission row per installment term, as kept in ListaMensualidadesComision.
    /// </summary>
    public class ComisionesMensualidadDto
    {
        [DataMember]
        public int Mensualidad { get; set; }

        [DataMember]
        public decimal Comision { get; set; }

        [DataMember]
        public decimal ImporteComision { get; set; }

        [DataMember]
        public decimal MontoTotal { get; set; }
    }
}

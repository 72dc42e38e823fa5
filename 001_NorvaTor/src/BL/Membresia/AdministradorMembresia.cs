/*
 * Fetches membership data from a remote HTTP service through a lazily created singleton and maps
 * the JSON replies into local DTOs. Each call picks its endpoint the same way. When Debug is on it
 * uses a URL from the local configuration, otherwise a fixed address, and it sends the request
 * through one static HttpClient shared by every call. HTTP failures are logged and end in a null
 * result, while other errors store a text in UltimoMensajeError and throw an exception with an
 * empty message. VerMembresia differs: it swallows every error and returns an empty
 * DtoRespuestaVerMembresia instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using NorvaTor.Core;
using NorvaTor.Core.BD;
using NorvaTor.Core.Helper;
using NorvaTor.Core.Modelos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.SL.Compras.Dto;
using static NorvaTor.Core.Dto;
using NorvaTor.Core.BL.Promociones.Dto;
using NorvaTor.Core.BL.Promociones;
using NorvaTor.Core.SL.Promociones.Dto;
using NorvaTor.Core.BD.Modelos;
using Newtonsoft.Json;
using NorvaTor.Core.BL.Membresia.Dto;
using System.Runtime.Serialization;
using NorvaTor.Core.iOS.BL.Membresia.Dto;

namespace NorvaTor.Core.BL.Membresia
{
    /// <summary>
    /// Reply of the registration check. The service nests the flag inside data, and VerMembresia
    /// lifts it to the top-level clubDescuentos; a null clubDescuentos is what the failure path
    /// returns.
    /// </summary>
    [DataContract]
    public class DtoRespuestaVerMembresia
    {
        [DataMember]
        public bool? clubDescuentos { get; set; }

        [DataMember]
        public DtoCampania data { get; set; }

        public DtoRespuestaVerMembresia()
        {
                
        }

        /// <summary>
        /// Builds a reply whose flag is known, so clubDescuentos is never null when this
        /// constructor is used.
        /// </summary>
        public DtoRespuestaVerMembresia(bool clubDescuentos)
        {
            this.clubDescuentos = clubDescuentos;   
        }
    }

    /// <summary>
    /// Inner object of the registration reply; only its nullable flag is read.
    /// </summary>
    [DataContract]
    public class DtoCampania
    {
        [DataMember] 
        public bool? clubDescuentos { get; set; }
    }

    public class AdministradorMembresia
    {
        public string rutaMembresia { get; set; }
        private static AdministradorMembresia instance = null;
        private static readonly object padlock = new object();
        private string? campania;
        private string? identificador;

        /// <summary>
        /// Static, so every instance and every request reuse one HttpClient and its connections
        /// instead of creating a client per call.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Every read of Instance clears UltimoMensajeError before returning the single instance,
        /// so a caller must read the error text before touching Instance again or the text is lost.
        /// The lock keeps two threads from each creating an instance.
        /// </summary>
        public static AdministradorMembresia Instance
        {
            get
            {
                lock (padlock)
                {
                    // Al momento que es llamado reinicia el campo de error
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorMembresia();
                    }
                    return instance;
                }
            }
        }
        /// <summary>
        /// Static and shared across calls, so only the text of the last failing call survives. It
        /// is set only on the non-HTTP error paths of the methods below.
        /// </summary>
        public static String UltimoMensajeError { get; set; }

        /// <summary>
        /// Downloads the benefits list as a JSON array and returns a fresh copy of each entry with
        /// its six benefit fields. It returns null when the HTTP layer fails and throws when the
        /// body cannot be parsed or mapped.
        /// </summary>
        public async Task<List<DtoRespuestaBeneficios>> ObtenerBeneficios()
        {
            try
            {
                string servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;
                
                // In Debug the address is taken from UrlMembresiaBeneficios in the local
                // configuration; otherwise the fixed endpoint is used.
                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlMembresiaBeneficios;
                }
                else
                {
                    servicio = $"https://membresia.example/ServicioInterfaceMembresia.svc/api/ConsultarBeneficios";
                }

                HttpResponseMessage sResp = await client.GetAsync(servicio);
                // A non-success status throws HttpRequestException here, which the first catch
                // logs before the method falls through to return null.
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();
                    List<DtoRespuestaBeneficios> respuesta = JsonConvert.DeserializeObject<List<DtoRespuestaBeneficios>>(responseBody);

                    // A body of JSON null leaves respuesta null, so Select throws
                    // ArgumentNullException and the general catch rethrows.
                    return respuesta.Select(respuesta => new DtoRespuestaBeneficios { mBeActivo = respuesta.mBeActivo, mBeDescripcion = respuesta.mBeDescripcion, mBeImagen = respuesta.mBeImagen, mBeSutitulo = respuesta.mBeSutitulo, mBeTelefono = respuesta.mBeTelefono, mBeTitulo = respuesta.mBeTitulo }).ToList();
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Error en la solicitud: " + e.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorMembresia -> ObtenerBeneficios: " + ex.Message);
                UltimoMensajeError = "Error al obtener los beneficios";
                // The thrown exception carries an empty message; the readable text exists only in
                // UltimoMensajeError.
                throw new Exception("");
            }

            return null;
        }
        
        
        /// <summary>
        /// Reads the terms text and wraps it in DtoTerminos.Descripcion. The body must be a JSON
        /// string literal because it is parsed as a string, so an object body fails parsing and
        /// takes the rethrow path.
        /// </summary>
        public async Task<DtoTerminos> obtenerTerminos()
        {
            try
            {
                string servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;

                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlMembresiaTerminos;
                }
                else
                {
                    servicio = $"https://membresia.example/ServicioInterfaceMembresia.svc/api/mostrarTerminodCondiciones";
                }

                HttpResponseMessage sResp = await client.GetAsync(servicio);
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();
                    var respuesta = JsonConvert.DeserializeObject<string>(responseBody);
                    return new DtoTerminos { Descripcion = respuesta };
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Error en la solicitud: " + e.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorMembresia -> ObtenerTérminos: " + ex.Message);
                UltimoMensajeError = "Error al obtener los beneficios";
                throw new Exception("");
            }

            return null;
        }

        /// <summary>
        /// Looks up one membership by the afiliacion value, sent as the cCliclave query parameter,
        /// and copies all twelve fields of the reply into a new DTO.
        /// </summary>
        public async Task<DtoRespuestaDatosMembresia> ObtenerDatosMembresia(string afiliacion)
        {
            try
            {
                string servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;

                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlDatosMembresia;
                } else
                {
                    servicio = $"https://membresia.example/ServicioInterfaceMembresia.svc/api/showMembresiaBDD?";
                }

                // The fixed endpoint already ends in '?', so appending gives a query such as
                // cCliclave=4512. A URL set for Debug must end so that this text can follow it.
                // afiliacion is reused here to hold the query text.
                afiliacion = $"cCliclave={afiliacion}";
                string urlCompleta = servicio + afiliacion;
                 
                HttpResponseMessage sResp = await client.GetAsync(urlCompleta);
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();    
                    var respuesta = JsonConvert.DeserializeObject<DtoRespuestaDatosMembresia>(responseBody);
                    
                    return new DtoRespuestaDatosMembresia
                    {
                        Activo = respuesta.Activo,
                        HoraCompra = respuesta.HoraCompra,
                        MontoTotal = respuesta.MontoTotal,
                        Nombre = respuesta.Nombre,
                        UdnAdquirioMembresia = respuesta.UdnAdquirioMembresia,
                        campania = respuesta.campania,
                        ccliclave = respuesta.ccliclave,
                        centroCosto = respuesta.centroCosto,
                        clubDescuentos = respuesta.clubDescuentos,
                        fechaCompra = respuesta.fechaCompra,
                        fechaVigencia = respuesta.fechaVigencia,
                        mvtaFolio = respuesta.mvtaFolio
                    };
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Error en la solicitud: " + e.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorMembresia -> ObtenerDatosMembresía: " + ex.Message);
                UltimoMensajeError = "Error al obtener los datos de la membresía";
                throw new Exception("");
            }

            return null;
        }


        /// <summary>
        /// Posts camp and afiliacion as a JSON object and returns only the nested
        /// data.clubDescuentos flag. Unlike the other calls, any failure, including a missing data
        /// object or an HTTP error, ends in the bare catch and yields an empty reply whose flag is
        /// null. UltimoMensajeError is left untouched on that path.
        /// </summary>
        public async Task<DtoRespuestaVerMembresia> VerMembresia(int camp, string afiliacion)
        {
            try
            {
                string? servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;

                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlVerMembresia;
                }
                else
                {
                    servicio = $"https://membresia.example/ServicioInterfaceMembresia.svc/api/showRegistro";
                }

                // The anonymous type's property names become the JSON keys, giving for example
                // {"camp":7,"afiliacion":"4512"}, so renaming the parameters changes the payload.
                var datos = new { camp, afiliacion };
                var json = JsonConvert.SerializeObject(datos);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage sResp = await client.PostAsync(servicio, content);
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();
                    var respuesta = JsonConvert.DeserializeObject<DtoRespuestaVerMembresia>(responseBody);
                    // If the reply has no data object, this dereference throws and the catch
                    // returns the empty reply.
                    return new DtoRespuestaVerMembresia { clubDescuentos = respuesta.data.clubDescuentos };
                }
            }
            catch
            {
                return new DtoRespuestaVerMembresia();
            }

            return null;
        }

        /// <summary>
        /// Loads the membership configuration (coordinates, campaign, phone and web view address)
        /// and copies its five fields into a new DTO. Errors are handled the same way as in
        /// ObtenerBeneficios: null on HTTP failure, rethrow otherwise.
        /// </summary>
        public async Task<DtoRespuestaConfigMembresia> cargarConfig()
        {
            try
            {
                string servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;
                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlCargarConfig;
                }
                else
                {
                    servicio = $"https://membresia.example/ServicioInterfaceMembresia.svc/api/cargarConfig";
                }

                HttpResponseMessage sResp = await client.GetAsync(servicio);
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();
                    var respuesta = JsonConvert.DeserializeObject<DtoRespuestaConfigMembresia>(responseBody);

                    return new DtoRespuestaConfigMembresia
                    {
                        Latitud = respuesta.Latitud,
                        Longitud = respuesta.Longitud,
                        campania = respuesta.campania,
                        telefonoRedDescuentos = respuesta.telefonoRedDescuentos,
                        webViewUrl = respuesta.webViewUrl

                    };
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Error en la solicitud: " + e.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorMembresia -> ObtenerTérminos: " + ex.Message);
                UltimoMensajeError = "Error al obtener la configuración de Membresía";
                throw new Exception("");
            }

            return null;
        }
    }
}

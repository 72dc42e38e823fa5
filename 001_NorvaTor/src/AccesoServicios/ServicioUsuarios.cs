using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CiudadesPorEstadoRespuestaDto = NorvaTor.Core.BL.Usuarios.Dto.CiudadesPorEstadoRespuestaDto;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioUsuarios : ServicioBase<IServicioUsuarios>
    {
        /// <summary>
        /// Autentica al cliente con su clave y password cifrado
        /// </summary>
        /// <returns></returns>
        public async Task<AutenticarClienteRespuestaDto> Autenticar(string claveCliente, string password, string udn, int reintentos = 1)
        {
            AutenticarClienteDto dto = new AutenticarClienteDto();
            dto.ClaveCliente = claveCliente;
            dto.Password = password;
            dto.UDN = udn;
            dto.IP = "0.0.0.0";

            return await ConReintentos(reintentos, () => servicio.Autenticar(dto));
        }

        /// <summary>
        /// Autentica al cliente enviando los datos cifrados
        /// </summary>
        /// <returns></returns>
        public async Task<AutenticarClienteRespuestaDto> AutenticarEncrypt(string claveCliente, string password, string udn, int reintentos = 1)
        {
            AutenticarClienteDto dto = new AutenticarClienteDto();
            dto.ClaveCliente = claveCliente;
            dto.Password = password;
            dto.UDN = udn;
            dto.IP = "0.0.0.0";
            string datos = Rijndael.Encrypt(JsonConvert.SerializeObject(dto));

            var response = await ConReintentos(reintentos, () => servicio.AutenticarEncrypt(datos));
            return string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<AutenticarClienteRespuestaDto>(Rijndael.Decrypt(response));
        }

        /// <summary>
        /// Obtiene las unidades de negocio del cliente por correo o clave
        /// </summary>
        /// <returns></returns>
        public async Task<UnidadesNegocioRespuestaDto> ObtenerUdnsPorUsuario(string emailOClave, int pais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ObtenerUdnsPorCliente(emailOClave, pais));
        }

        /// <summary>
        /// Consulta los datos del cliente (respuesta cifrada)
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarDatosClienteRespuestaDto> ConsultarDatosClienteEncrypt(string udn, string claveCliente, string ip, int reintentos = 1)
        {
            var response = await ConReintentos(reintentos, () => servicio.ConsultarDatosClienteEncrypt(udn, claveCliente, ip));
            return string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<ConsultarDatosClienteRespuestaDto>(Rijndael.Decrypt(response));
        }

        /// <summary>
        /// Consulta la zona de precios por codigo postal
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorCodigoPostal(string codigoPostal, int pais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarZonaPreciosPorCodigoPostal(codigoPostal, pais));
        }

        /// <summary>
        /// Consulta la zona de precios por unidad de negocio
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorUdn(string udn, string claveCliente, string correo, int pais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarZonaPreciosPorUdn(udn, claveCliente, correo));
        }

        /// <summary>
        /// Consulta la direccion de envio del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente(string udn, string claveCliente, string ip, int pais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarDireccionEnvioCliente(udn, claveCliente, ip));
        }

        /// <summary>
        /// Registra o actualiza la direccion del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarAgregarDireccion(string claveCiudad, string claveEstado, string udn, string claveCliente, string codigoPostal, string calle, string numeroExterior, string numeroInterior, string estado, string ciudad, CiudadBaseDto colonia, int pais, int reintentos = 1)
        {
            RegistroDireccionDto direccion = new RegistroDireccionDto();
            direccion.ClavePais = pais;
            direccion.ClaveEstado = int.Parse(claveEstado);
            direccion.Estado = estado;
            direccion.ClaveCiudad = int.Parse(claveCiudad);
            direccion.Ciudad = ciudad;
            direccion.ClaveColonia = colonia.ClaveCiudad;
            direccion.Colonia = colonia.NombreCiudad;
            direccion.CodigoPostal = codigoPostal;
            direccion.Calle = calle;
            direccion.Numero = numeroExterior;
            direccion.NumeroInterior = numeroInterior;
            direccion.IsDireccionDefault = true;

            SolicitudRegistarDireccionesDto dto = new SolicitudRegistarDireccionesDto();
            dto.Udn = udn;
            dto.ClaveCliente = claveCliente;
            dto.Direcciones = new List<RegistroDireccionDto> { direccion };

            return await ConReintentos(reintentos, () => servicio.ActualizarAgregarDireccion(dto));
        }

        /// <summary>
        /// Actualiza los datos del consumidor final
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarInformacionCF(string udn, string claveCliente, string correo, List<TelefonoDto> telefonos, DireccionDto direccion, int pais, int reintentos = 1)
        {
            ActualizarDatosCFDto dto = new ActualizarDatosCFDto();
            dto.Udn = udn;
            dto.ClaveEstrella = claveCliente;
            dto.Correo = correo;
            dto.Telefonos = telefonos;
            dto.Direccion = direccion;

            return await ConReintentos(reintentos, () => servicio.ActualizarInformacionCF(dto));
        }

        /// <summary>
        /// Actualiza los datos de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarInformacionEstrella(string udn, string claveCliente, string correo, List<TelefonoDto> telefonos, int pais, int reintentos = 1)
        {
            ActualizarDatosEstrellaDto dto = new ActualizarDatosEstrellaDto();
            dto.Udn = udn;
            dto.ClaveEstrella = claveCliente;
            dto.Correo = correo;
            dto.Telefonos = telefonos;

            return await ConReintentos(reintentos, () => servicio.ActualizarInformacionEstrella(dto));
        }

        /// <summary>
        /// Consulta estado, ciudades y colonias de un codigo postal
        /// </summary>
        /// <returns></returns>
        public async Task<CondadosPorEstadoRespuestaDto> ConsultarDireccionPorCodigoPostal(string codigoPostal, int pais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarDireccionPorCodigoPostal(codigoPostal, pais));
        }

        /// <summary>
        /// Registra un comentario (texto y audio) del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarComentario(string claveCliente, string udn, string comentario, string audio, PlataformaMovil plataforma, string version, int pais, string modelo, int paisCliente, int reintentos = 1)
        {
            ComentariosClienteDto dto = new ComentariosClienteDto();
            dto.ClaveEstrella = claveCliente;
            dto.UdnEstrella = udn;
            dto.Comentario = comentario;
            dto.Audio = audio;
            dto.Plataforma = (int)plataforma;
            dto.Version = version;
            dto.Modelo = modelo;
            dto.Pais = pais;

            return await ConReintentos(reintentos, () => servicio.RegistrarComentario(dto));
        }

        /// <summary>
        /// Consulta los estados de un pais
        /// </summary>
        /// <returns></returns>
        public async Task<EstadosPorPaisRespuestaDto> ConsultarEstadosPorPais(int idPais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarEstadosPorPais(idPais));
        }

        /// <summary>
        /// Consulta las ciudades de un estado
        /// </summary>
        /// <returns></returns>
        public async Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesPorEstado(int idEstado, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarCiudadesPorEstado(idEstado));
        }

        /// <summary>
        /// Consulta las colonias de una ciudad
        /// </summary>
        /// <returns></returns>
        public async Task<ColoniasPorCiudadRespuestaDto> ConsultarColoniasPorCiudad(int idCiudad, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarColoniasPorCiudad(idCiudad));
        }

        /// <summary>
        /// Consulta las sucursales de un estado
        /// </summary>
        /// <returns></returns>
        public async Task<SucursalesPorEstadoRespuestaDto> ConsultarSucursalesPorEstado(int idPais, int idEstado, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarSucursalesPorEstado(idPais, idEstado));
        }

        /// <summary>
        /// Consulta las sucursales de una ciudad
        /// </summary>
        /// <returns></returns>
        public async Task<SucursalesPorCiudadRespuestaDto> ConsultarSucursalesPorCiudad(int idPais, int idCiudad, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarSucursalesPorCiudad(idPais, idCiudad));
        }

        /// <summary>
        /// Consulta los estados que tienen sucursal
        /// </summary>
        /// <returns></returns>
        public async Task<EstadosPorPaisRespuestaDto> ConsultarEstadosConSucursal(int idPais, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarEstadosConSucursal(idPais));
        }

        /// <summary>
        /// Consulta las ciudades que tienen sucursal
        /// </summary>
        /// <returns></returns>
        public async Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesConSucursal(int idEstado, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarCiudadesConSucursal(idEstado));
        }

        /// <summary>
        /// Registra la configuracion del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarConfiguracion(ClienteConfiguracionDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.RegistrarConfiguracion(dto));
        }

        /// <summary>
        /// Actualiza la configuracion del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarConfiguracion(ClienteConfiguracionDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ActualizarConfiguracion(dto));
        }

        /// <summary>
        /// Consulta la configuracion del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<ConfiguracionDto> ConsultarConfiguracionPorCliente(string idCliente, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarConfiguracionPorCliente(idCliente));
        }

        /// <summary>
        /// Consulta un parametro de la configuracion del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<ConfiguracionDto> ConsultarConfiguracionPorParametro(string idCliente, string parametro, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarConfiguracionPorParametro(idCliente, parametro));
        }
    }
}

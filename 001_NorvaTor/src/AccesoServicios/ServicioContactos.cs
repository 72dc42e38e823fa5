using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioContactos : ServicioBase<IServicioContactos>
    {
        /// <summary>
        /// Consulta los contactos de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarContactosRespuestaDto> ConsultarContactosPorEstrella(string claveEstrella, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarContactosPorEstrella(claveEstrella);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Registra un contacto de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<ContactoRegistroRespuestaDto> RegistrarContacto(long claveContacto, string nombre, string email, string telefono, bool activo, string claveEstrella, bool envioDomicilio, DireccionDto direccion, int reintentos = 1)
        {
            ContactoDto dto = new ContactoDto();
            dto.ClaveContacto = claveContacto;
            dto.Nombre = nombre;
            dto.Email = email;
            dto.Telefono = telefono;
            dto.Activo = activo;
            dto.EstrellaClave = claveEstrella;
            dto.EnvioaDomicilio = envioDomicilio;
            dto.Direccion = direccion;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.RegistrarContacto(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Actualiza un contacto de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarContacto(long claveContacto, string nombre, string email, string telefono, bool activo, string claveEstrella, bool envioDomicilio, DireccionDto direccion, int reintentos = 1)
        {
            ContactoDto dto = new ContactoDto();
            dto.ClaveContacto = claveContacto;
            dto.Nombre = nombre;
            dto.Email = email;
            dto.Telefono = telefono;
            dto.Activo = activo;
            dto.EstrellaClave = claveEstrella;
            dto.EnvioaDomicilio = envioDomicilio;
            dto.Direccion = direccion;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ActualizarContacto(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Elimina un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EliminarContacto(long claveContacto, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.EliminarContacto(claveContacto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta las ventas de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaVentasPorContactoRespuestaDto> ConsultarVentasPorContacto(string udn, string claveCliente, string contactoId, int reintentos = 1)
        {
            ConsultaVentasPorContactoSolicitudDto dto = new ConsultaVentasPorContactoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.ContactoId = contactoId;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarVentasPorContacto(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Marca como entregados los productos de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarProductoEntregado(string udn, string claveCliente, string contactoId, List<ProductoContactoDto> productos, int reintentos = 1)
        {
            ProductoEntregadoSolicitudDto dto = new ProductoEntregadoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.IdContacto = contactoId;
            dto.ProductoContacto = productos;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ActualizarProductoEntregado(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Registra una venta a un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarVentaContacto(int contactoId, DateTime fecha, decimal importe, string observaciones, int reintentos = 1)
        {
            NuevoRegistroVentaContactoDto dto = new NuevoRegistroVentaContactoDto();
            dto.ContactoId = contactoId;
            dto.Fecha = fecha;
            dto.Importe = importe;
            dto.Observaciones = observaciones;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.RegistrarVentaContacto(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Edita una venta a un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EditarVentaContacto(int registroId, DateTime fecha, decimal importe, string observaciones, int reintentos = 1)
        {
            RegistroVentasContactoDto dto = new RegistroVentasContactoDto();
            dto.Id = registroId;
            dto.Fecha = fecha;
            dto.Importe = importe;
            dto.Observaciones = observaciones;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.EditarVentaContacto(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta el registro de ventas de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<RegistroVentasPorContactoRespuestaDto> ConsultarRegistroVentasPorContacto(int contactoId, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarRegistroVentasPorContacto(contactoId);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Elimina un registro de venta de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EliminarRegistroVentaContacto(int id, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.EliminarRegistroVentaContacto(id);
                    return res;
                });
            return response;
        }
    }
}

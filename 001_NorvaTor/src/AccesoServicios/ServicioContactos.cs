/*
 * Wraps the calls that manage contacts keyed by claveEstrella and the sales recorded against each
 * contact. Every method builds or forwards its request and awaits ConReintentos with a lambda
 * around the servicio call, and any dto is built once before that lambda. Contact identifiers
 * arrive as long, int or string depending on the method. Each is passed on unconverted, so callers
 * must supply the form the method asks for.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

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
            return await ConReintentos(reintentos, () => servicio.ConsultarContactosPorEstrella(claveEstrella));
        }

        /// <summary>
        /// Registra un contacto de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<ContactoRegistroRespuestaDto> RegistrarContacto(long claveContacto, string nombre, string email, string telefono, bool activo, string claveEstrella, bool envioDomicilio, DireccionDto direccion, int reintentos = 1)
        {
            // RegistrarContacto and ActualizarContacto fill ContactoDto identically and differ
            // only in the remote call and the response type (ContactoRegistroRespuestaDto versus
            // DtoRespuesta), so field-mapping changes must be applied to both.
            ContactoDto dto = new ContactoDto();
            dto.ClaveContacto = claveContacto;
            dto.Nombre = nombre;
            dto.Email = email;
            dto.Telefono = telefono;
            dto.Activo = activo;
            // claveEstrella is stored as EstrellaClave and envioDomicilio as EnvioaDomicilio; the
            // dto property names differ from the parameters.
            dto.EstrellaClave = claveEstrella;
            dto.EnvioaDomicilio = envioDomicilio;
            // The address is attached as passed and is not checked against envioDomicilio, so a
            // null address with delivery set reaches the service unchanged.
            dto.Direccion = direccion;

            return await ConReintentos(reintentos, () => servicio.RegistrarContacto(dto));
        }

        /// <summary>
        /// Actualiza un contacto de la estrella
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarContacto(long claveContacto, string nombre, string email, string telefono, bool activo, string claveEstrella, bool envioDomicilio, DireccionDto direccion, int reintentos = 1)
        {
            // Same mapping as RegistrarContacto, including the renamed EstrellaClave and
            // EnvioaDomicilio.
            ContactoDto dto = new ContactoDto();
            dto.ClaveContacto = claveContacto;
            dto.Nombre = nombre;
            dto.Email = email;
            dto.Telefono = telefono;
            dto.Activo = activo;
            dto.EstrellaClave = claveEstrella;
            dto.EnvioaDomicilio = envioDomicilio;
            dto.Direccion = direccion;

            return await ConReintentos(reintentos, () => servicio.ActualizarContacto(dto));
        }

        /// <summary>
        /// Elimina un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EliminarContacto(long claveContacto, int reintentos = 1)
        {
            // Takes the long contact key, the same type as ClaveContacto in the register and
            // update requests.
            return await ConReintentos(reintentos, () => servicio.EliminarContacto(claveContacto));
        }

        /// <summary>
        /// Consulta las ventas de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaVentasPorContactoRespuestaDto> ConsultarVentasPorContacto(string udn, string claveCliente, string contactoId, int reintentos = 1)
        {
            // contactoId is a string here, unlike the int used by the sales-record methods below;
            // it maps to ContactoId, and claveCliente maps to ClienteId.
            ConsultaVentasPorContactoSolicitudDto dto = new ConsultaVentasPorContactoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.ContactoId = contactoId;

            return await ConReintentos(reintentos, () => servicio.ConsultarVentasPorContacto(dto));
        }

        /// <summary>
        /// Marca como entregados los productos de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ActualizarProductoEntregado(string udn, string claveCliente, string contactoId, List<ProductoContactoDto> productos, int reintentos = 1)
        {
            // contactoId maps to IdContacto and the list to ProductoContacto, names that differ
            // from those in the ConsultarVentasPorContacto request.
            ProductoEntregadoSolicitudDto dto = new ProductoEntregadoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.IdContacto = contactoId;
            dto.ProductoContacto = productos;

            return await ConReintentos(reintentos, () => servicio.ActualizarProductoEntregado(dto));
        }

        /// <summary>
        /// Registra una venta a un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarVentaContacto(int contactoId, DateTime fecha, decimal importe, string observaciones, int reintentos = 1)
        {
            // A new sale is tied to a contact by its int id, whereas EditarVentaContacto
            // identifies the existing sale record by the record's own id.
            NuevoRegistroVentaContactoDto dto = new NuevoRegistroVentaContactoDto();
            dto.ContactoId = contactoId;
            dto.Fecha = fecha;
            dto.Importe = importe;
            dto.Observaciones = observaciones;

            return await ConReintentos(reintentos, () => servicio.RegistrarVentaContacto(dto));
        }

        /// <summary>
        /// Edita una venta a un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EditarVentaContacto(int registroId, DateTime fecha, decimal importe, string observaciones, int reintentos = 1)
        {
            RegistroVentasContactoDto dto = new RegistroVentasContactoDto();
            // registroId goes into Id on RegistroVentasContactoDto; no contact id is sent, so the
            // record is identified by this value alone.
            dto.Id = registroId;
            dto.Fecha = fecha;
            dto.Importe = importe;
            dto.Observaciones = observaciones;

            return await ConReintentos(reintentos, () => servicio.EditarVentaContacto(dto));
        }

        /// <summary>
        /// Consulta el registro de ventas de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<RegistroVentasPorContactoRespuestaDto> ConsultarRegistroVentasPorContacto(int contactoId, int reintentos = 1)
        {
            // Lists the sale records for the same int contact id used by RegistrarVentaContacto.
            return await ConReintentos(reintentos, () => servicio.ConsultarRegistroVentasPorContacto(contactoId));
        }

        /// <summary>
        /// Elimina un registro de venta de un contacto
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> EliminarRegistroVentaContacto(int id, int reintentos = 1)
        {
            // id is the sale record key, as in EditarVentaContacto, not a contact key.
            return await ConReintentos(reintentos, () => servicio.EliminarRegistroVentaContacto(id));
        }
    }
}

/*
 * Builds card payment requests for a PayPal charge, a Banorte Payworks charge and a Banorte
 * verification, and sends each through ConReintentos. Every string field passes through
 * Rijndael.Encrypt before it is set on the dto, while the MediosPago value and the antifraud
 * object are set unchanged. Encryption runs once while the dto is built, before the lambda is
 * created, so every invocation of that lambda sends the same values.
 */
using System;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormasPagoTarjeta : ServicioBase<IServicioFormasPagoTarjeta>
    {
        /// <summary>
        /// Pago con tarjeta por PayPal con datos antifraude
        /// </summary>
        /// <returns></returns>
        public async Task<RespuestaDto> PagoPayPal(string aExpiracion, string claveEmpresa, string codigoSeguridad, MediosPago medioPago, string mesExpiracion, string nombreCliente, string numeroOrden, string numeroTarjeta, string street, string tipoTarjeta, string udn, string usuario, string zipCode, DatosAntifraudePagoDto datosAntifraude, string claveCliente, string totalCargo, int reintentos = 1)
        {
            CargoPayPalDto dto = new CargoPayPalDto();
            // Fourteen strings are passed through Rijndael.Encrypt here, including totalCargo.
            // That amount arrives as text and is encrypted like the rest, so its number format is
            // set by the caller.
            dto.AñoExpiracion = Rijndael.Encrypt(aExpiracion);
            dto.ClaveEmpresa = Rijndael.Encrypt(claveEmpresa);
            dto.CodigoDeSeguridad = Rijndael.Encrypt(codigoSeguridad);
            // MedioDePago and DatosAntifraude, which is set below, are the only fields not
            // encrypted.
            dto.MedioDePago = medioPago;
            dto.MesExpiracion = Rijndael.Encrypt(mesExpiracion);
            dto.NombreCliente = Rijndael.Encrypt(nombreCliente);
            dto.NumeroOrden = Rijndael.Encrypt(numeroOrden);
            dto.NumeroTarjeta = Rijndael.Encrypt(numeroTarjeta);
            dto.Street = Rijndael.Encrypt(street);
            dto.TipoTarjeta = Rijndael.Encrypt(tipoTarjeta);
            dto.UnidadDeNegocio = Rijndael.Encrypt(udn);
            dto.Usuario = Rijndael.Encrypt(usuario);
            dto.ZipCode = Rijndael.Encrypt(zipCode);
            dto.DatosAntifraude = datosAntifraude;
            dto.ClaveCliente = Rijndael.Encrypt(claveCliente);
            dto.TotalCargo = Rijndael.Encrypt(totalCargo);

            return await ConReintentos(reintentos, () => servicio.PagoPayPal(dto));
        }

        /// <summary>
        /// Pago con tarjeta por Banorte Payworks
        /// </summary>
        /// <returns></returns>
        public async Task<RespuestaDto> PagoBanorte(string claveBancoEmisor, string claveEmpresa, string codigoSeguridad, string fechaExpiracion, string folioPago, string importe, MediosPago medioPago, string mensualidades, string nombreCliente, string numeroTarjeta, string usuario, DatosAntifraudePagoDto datosAntifraude, string udn, string claveCliente, int reintentos = 1)
        {
            CargoBanorteMotoDto dto = new CargoBanorteMotoDto();
            // Twelve strings are encrypted here. importe and mensualidades arrive as text, and
            // fechaExpiracion is a single field, unlike the separate month and year that
            // PagoPayPal takes.
            dto.ClaveBancoEmisor = Rijndael.Encrypt(claveBancoEmisor);
            dto.ClaveEmpresa = Rijndael.Encrypt(claveEmpresa);
            dto.CodigoSeguridad = Rijndael.Encrypt(codigoSeguridad);
            dto.FechaExpiracion = Rijndael.Encrypt(fechaExpiracion);
            dto.FolioPago = Rijndael.Encrypt(folioPago);
            dto.Importe = Rijndael.Encrypt(importe);
            dto.MedioDePago = medioPago;
            dto.Mensualidades = Rijndael.Encrypt(mensualidades);
            dto.NombreCliente = Rijndael.Encrypt(nombreCliente);
            dto.NumeroTarjeta = Rijndael.Encrypt(numeroTarjeta);
            dto.Usuario = Rijndael.Encrypt(usuario);
            // The antifraud dto is attached as is, just as in PagoPayPal.
            dto.DatosAntifraude = datosAntifraude;
            dto.UnidadDeNegocio = Rijndael.Encrypt(udn);
            dto.ClaveCliente = Rijndael.Encrypt(claveCliente);

            return await ConReintentos(reintentos, () => servicio.PagoBanorte(dto));
        }

        /// <summary>
        /// Verifica un pago hecho por Banorte Payworks
        /// </summary>
        /// <returns></returns>
        public async Task<RespuestaDto> VerificacionBanorte(string claveEmpresa, string folioPago, MediosPago medioPago, string udn, string usuario, int reintentos = 1)
        {
            VerificacionPagoBanorteDto dto = new VerificacionPagoBanorteDto();
            // Verification sends only the company, payment folio, business unit and user, all
            // encrypted; folioPago is the field it shares with the PagoBanorte request.
            dto.ClaveEmpresa = Rijndael.Encrypt(claveEmpresa);
            dto.FolioPago = Rijndael.Encrypt(folioPago);
            dto.MedioDePago = medioPago;
            dto.UnidadDeNegocio = Rijndael.Encrypt(udn);
            dto.Usuario = Rijndael.Encrypt(usuario);

            return await ConReintentos(reintentos, () => servicio.VerificacionBanorte(dto));
        }
    }
}

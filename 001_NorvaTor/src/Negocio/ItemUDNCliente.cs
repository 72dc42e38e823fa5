using System;
namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Data Transfer Object del item para el listado de UnidadNegocio
    /// </summary>
    public class ItemUDNCliente
    {
        #region Constructor
        /// <summary>
        /// This class has no [DataContract], so DataContractSerializer would include every public
        /// read/write property. Latitud and Longitud are strings here, unlike the decimals in
        /// ClaveClientePorUDNDto.
        /// </summary>
        public ItemUDNCliente()
        {
        }

        #endregion

        #region Propiedades
        /// <summary>
        /// NombreUDN
        /// </summary>
        public string NombreUDN { get; set; }

        /// <summary>
        /// ClaveUDN
        /// </summary>
        public string ClaveUDN { get; set; }

        /// <summary>
        /// Latitud
        /// </summary>
        public string Latitud { get; set; }

        /// <summary>
        /// Longitud
        /// </summary>
        public string Longitud { get; set; }

        /// <summary>
        /// ClaveCliente
        /// </summary>
        public string ClaveCliente { get; set; }

        /// <summary>
        /// Seleccionado
        /// </summary>
        public bool Seleccionado { get; set; }
        #endregion
    }
}

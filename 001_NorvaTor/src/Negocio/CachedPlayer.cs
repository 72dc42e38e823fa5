/*
 * Holds view-model types for a product carousel: ItemProductoCarrusel adds three per-UDN price
 * strings to Producto, and ItemIndicador records an image, a position and a selected flag for each
 * slider indicator.
 */
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.ServiciosUtilitarios;
using NorvaTor.Core.SL;
using System;

namespace NorvaTor.Core.Negocio
{
    public class ItemProductoCarrusel : Producto
    {
        #region Constructores
        public ItemProductoCarrusel() { }
        #endregion

        #region Propiedades
        public string PrecioEstrellaPorUdn { get; set; }
        public string PrecioBasePorUdn { get; set; }
        public string PrecioConsumidorPorUdn { get; set; }
        #endregion
    }

	/// <summary>
	/// Clase para identificar a los indicadores dentro del slider
	/// </summary>
	public class ItemIndicador
	{
		#region Propiedades
		public string Imagen { get; set; }
		public int Index { get; set; }
		public bool Seleccionado { get; set; }
		#endregion
	}
}

/*
 * Removes a product from the wish list held by the AdministradorListaDeseos singleton; the class
 * has no state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using CyvoMex.Utilerias.Clases;
using Java.Lang;
using System;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using Android.Graphics;
using Java.Util;
using Android;
using NorvaTor.Core.Datos.Ofertas;
using NorvaTor;
using CyvoMex.Protocolo;
using CyvoMex.Layout;
using AndroidX.Fragment.App;

namespace CyvoMex.Utilerias.Clases
{
    public class MetodosGeneralesListaDeseos
    {      

        public MetodosGeneralesListaDeseos()
        {

        }

        /// <summary>
        /// Passes idProducto to EliminarProductoListaDeseos; any exception it throws is caught and
        /// dropped, so callers get no sign of failure.
        /// </summary>
        public void DeleteItem(string idProducto)
        {
            try
            {
                AdministradorListaDeseos.Instance.EliminarProductoListaDeseos(idProducto);                
            }
            catch (System.Exception)
            {

            }
        }




    }


}

/*
 * BolsaCompraUdn holds one saved bag keyed by user and Udn. BolsaCompraGuardado wraps a list of
 * them as a repository document with Id and Type, which AdministradorBolsa reads and writes under
 * BolsaComprasMemoria.
 */
using System;
using System.Collections.Generic;
using NorvaTor.Core.Datos;

namespace NorvaTor.Core.Negocio
{
    public class BolsaCompraUdn
    {
        public BolsaCompraUdn()
        {
        }

        public string ClaveUsuario { get; set; }

        public string ClaveUdn { get; set; }

        public List<ItemProductoPedido> ProductosBolsa { get; set; }
    }

    public class BolsaCompraGuardado : IDocBase
    {
        public BolsaCompraGuardado()
        {
        }
        public string Id { get; set; }
        public string Type { get; set; }
        public List<BolsaCompraUdn> ListaBolsaUdns { get; set; }
    }
}

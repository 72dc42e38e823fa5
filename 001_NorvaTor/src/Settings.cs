/*
 * Settings document stored through IDocBase and IDocumentosMd5, with identity, type, an Md5 value
 * and an indexing flag. Its general properties hold service URLs, app ids, zone codes and
 * catalog-to-zone mappings.
 */
using NorvaTor.Core.Datos;

namespace NorvaTor.Core
{
    public class Settings : IDocBase, IDocumentosMd5
    {
        public class Properties
        {
            public string AppSize { get; set; }
            public string URLServicioPago { get; set; }
            public string URLServicioCentinela { get; set; }
            public string URLServiciosZalvazo { get; set; }
            public int idAplicacion { get; set; }
            public string idCentroNegocioAplicacion { get; set; }
            public string cuentaUsuarioIOS { get; set; }
            public string claveAccesoIOS { get; set; }
            public string cuentaUsuarioAndroid { get; set; }
            public string claveAccesoAndroid { get; set; }
            public string zonaMX { get; set; }
            public string zonaUSA { get; set; }
            public string UrlImagenesSPI { get; set; }
            /// <summary>
            /// ZonasPrecioUnico and ZonaPrecioUnico are separate members; neither one fills the
            /// other.
            /// </summary>
            public string[] ZonasPrecioUnico { get; set; }
            public string[] ZonaPrecioUnico { get; set; }
            public ZonaGeoCatDig[] ZonaGeoCatDig { get; set; }
        }

        /// <summary>
        /// Pairs a catalog id kept as a string with an integer zone id.
        /// </summary>
        public class ZonaGeoCatDig
        {
            public string CatalogoID { get; set; }
            public int ZonaGeoId { get; set; }
        }
        public Settings.Properties GeneralProperties
        {
            get; set;
        }

        public string Md5 { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        public bool TerminoIndexar { get; set; }

    }
}

/*
 * Data shapes for the membership service replies that AdministradorMembresia deserializes with
 * Json.NET and then copies field by field. Property names are the JSON keys, so renaming one stops
 * it from being filled. Dates, times and amounts stay text, so no parsing or format check happens
 * here.
 */
using System.Runtime.Serialization;


namespace NorvaTor.Core.BL.Membresia.Dto
{
    /// <summary>
    /// Full membership record returned for one cCliclave lookup. If the reply omits them, Activo
    /// and clubDescuentos keep their default of false and campania keeps 0.
    /// </summary>
    [DataContract]
    public class DtoRespuestaDatosMembresia
    {
        [DataMember]
        public bool Activo { get; set; }

        [DataMember]
        public string HoraCompra { get; set; }

        [DataMember]
        public string MontoTotal { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string UdnAdquirioMembresia { get; set; }

        [DataMember]
        public int campania { get; set; }
        
        [DataMember]
        public string ccliclave { get; set; }

        [DataMember]
        public string centroCosto { get; set; }

        [DataMember]
        public bool clubDescuentos { get; set; }
        
        [DataMember]
        public string fechaCompra { get; set; }

        [DataMember]
        public string fechaVigencia { get; set; }

        [DataMember]
        public string mvtaFolio { get; set; }

        public DtoRespuestaDatosMembresia() { }

        /// <summary>
        /// udn fills UdnAdquirioMembresia and cliClave fills ccliclave; every other argument maps
        /// to the property of the same name.
        /// </summary>
        public DtoRespuestaDatosMembresia(bool activo, string horaCompra, string montoTotal, 
            string nombre, string udn, int campania, string cliClave, string centroCosto, bool clubDescuentos,
            string fechaCompra, string fechaVigencia, string mvtaFolio) 
        {
            Activo = activo;
            HoraCompra = horaCompra;
            MontoTotal = montoTotal;
            Nombre = nombre;
            UdnAdquirioMembresia = udn;
            this.campania = campania;
            this.ccliclave = cliClave;
            this.centroCosto = centroCosto;
            this.clubDescuentos = clubDescuentos;
            this.fechaCompra = fechaCompra;
            this.fechaVigencia = fechaVigencia;
            this.mvtaFolio = mvtaFolio;
            }
    }


    /// <summary>
    /// One benefit entry; the constructor's Subtitulo argument lands in mBeSutitulo, and that
    /// spelling is also the JSON key the property binds to.
    /// </summary>
    [DataContract]
    public class DtoRespuestaBeneficios
    {
        [DataMember]
        public bool mBeActivo { get; set; }
        [DataMember]
        public string mBeDescripcion { get; set; }
        [DataMember]
        public string mBeImagen { get; set; }
        [DataMember]
        public string mBeSutitulo { get; set; }
        [DataMember]
        public string mBeTelefono { get; set; }
        [DataMember]
        public string mBeTitulo { get; set; }

        public DtoRespuestaBeneficios() { }

        public DtoRespuestaBeneficios(bool Activo, string Descripcion, string Imagen,
            string Subtitulo, string Telefono, string Titulo)
        {
            this.mBeActivo = Activo;
            this.mBeDescripcion = Descripcion;
            this.mBeImagen = Imagen;
            this.mBeSutitulo = Subtitulo;
            this.mBeTelefono = Telefono;
            this.mBeTitulo = Titulo;
        }
    }

    /// <summary>
    /// Membership settings; Latitud and Longitud arrive as text, and campania is a string here,
    /// unlike the integer campania in DtoRespuestaDatosMembresia.
    /// </summary>
    [DataContract]
    public class DtoRespuestaConfigMembresia
    {
        [DataMember]
        public string Latitud { get; set; }
        [DataMember]
        public string Longitud { get; set; }
        [DataMember]
        public string campania { get; set; }
        [DataMember]
        public string telefonoRedDescuentos { get; set; }
        [DataMember]
        public string webViewUrl { get; set; }

        public DtoRespuestaConfigMembresia() { }

        /// <summary>
        /// telefono fills telefonoRedDescuentos and url fills webViewUrl.
        /// </summary>
        public DtoRespuestaConfigMembresia(string latitud, string longitud, string campania,
            string telefono, string url)
        {
            this.Latitud = latitud;
            this.Longitud = longitud;
            this.campania = campania;
            telefonoRedDescuentos = telefono;
            webViewUrl = url;
        }
    }
}

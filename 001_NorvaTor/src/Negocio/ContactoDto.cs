/*
 * Serializable contact record in the clients data contract. Every property is an auto-property
 * marked DataMember, so each one is serialized, including the nested address.
 */
using System;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Namespace and Name fix the contract identity, so renaming the C# class leaves the serialized
    /// form unchanged, while editing these strings changes it.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ContactoDto")]
    public class ContactoDto
    {
        public ContactoDto() { }

        /// <summary>
        /// A 64-bit key that reads 0 when it was never assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 ClaveContacto
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public String Nombre
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public String Email
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public String Telefono
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public Boolean Activo
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public String EstrellaClave
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public Boolean Checked
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public String ImagePath
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMember]
        public Boolean EnvioaDomicilio
        {
            get;
            set;
        }

        /// <summary>
        /// A reference to another contract type that starts null; code reading its fields must
        /// allow for that.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DireccionDto Direccion
        {
            get;
            set;
        }
    }
}

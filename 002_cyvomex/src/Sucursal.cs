/*
 * A plain data holder for one branch: name, address parts, opening hours, coordinates, phone lists
 * and an image path. It has no behaviour beyond storing values.
 */
using System;
namespace CyvoMex
{
	public class Sucursal
	{
		public Sucursal() {}
		/// <summary>
		/// Copies each argument into the matching property. The parameter order differs from the
		/// order the properties are declared in. Array arguments are stored as the same array
		/// instances, not copies.
		/// </summary>
		public Sucursal(string nombre,string direccion,string[] horario,string colonia,double lat,
		                double longi,string[] tel,string[] tel_sap,string path_image,string numero,string numeroInterior,string codigoPostal,string estado,string ciudad)
		{
			this.Nombre = nombre;
			this.Horario = horario;
			this.Colonia = colonia;
			this.Direccion = direccion;
			this.Latitud = lat;
			this.Longitud = longi;
			this.Telefonos = tel;
			this.TelefonosSap = tel_sap;
			this.PathImage = path_image;
			this.Numero = numero;
			this.NumeroInterior = numeroInterior;
			this.CodigoPostal = codigoPostal;
			this.Estado = estado;
			this.Ciudad = ciudad;
		}
		public string Direccion { get; set; }
		/// <summary>
		/// Coordinates are kept as doubles in decimal degrees form, with latitude and longitude
		/// stored separately.
		/// </summary>
		public double Latitud { get; set; }
		public double Longitud { get; set; }
		public String Nombre { get; set; }
		public String[] Telefonos { get; set; }
		public String[] TelefonosSap { get; set; }
		public String[] Horario { get; set; }
		public String Colonia { get; set; }
		public String PathImage { get; set; }
		public String Numero { get; set; }
		public String NumeroInterior { get; set; }
		public String CodigoPostal { get; set; }
		public String Estado { get; set; }
		public String Ciudad { get; set; }
	}
}

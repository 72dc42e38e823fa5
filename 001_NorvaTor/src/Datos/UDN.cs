/*
 * Holds a flat IDocBase record of an address, phone lists, business hours and coordinates. Phones
 * and hours are string arrays, coordinates are strings and countryId is an int. revId is a
 * separate string beside Id.
 */
#pragma warning disable 1591
namespace NorvaTor.Core.Datos
{
	public class UDN : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public string revId { get; set; }
		public int countryId { get; set; }
		public string name { get; set; }
		public string street { get; set; }
		public string number { get; set; }
		public string internalNumber { get; set; }
		public string zipCode { get; set; }
		public string colony { get; set; }
		public string city { get; set; }
		public string state { get; set; }
		public string[] phoneNumbers { get; set; }
		public string[] phonesSAT { get; set; }
		public string[] businessHours { get; set; }
		public string latitude { get; set; }
		public string longitude { get; set; }
	}
}

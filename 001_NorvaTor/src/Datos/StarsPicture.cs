/*
 * Holds the picture map that is read from the old "star_picture" document and then copied into
 * "FotosEstrellas".
 */
using System;
namespace NorvaTor.Core.Datos
{
    public class StarsPicture : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public System.Collections.Generic.Dictionary<string, string> pictures { get; set; }
	}
}

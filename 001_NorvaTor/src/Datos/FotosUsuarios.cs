using System;
using System.Collections.Generic;

namespace NorvaTor.Core.Datos{
	/// <summary>
	/// Repositorio para almacenar las fotos de los usuarios en la cuenta de usuario
	/// de ventas movil
	/// </summary>
	public class FotosUsuarios : IDocBase
	{
		public string Id { get; set; }
		public string Type { get; set; }
		/// <summary>
		/// Dictionary keys are unique; Add throws on a duplicate key.
		/// </summary>
		public Dictionary<string, string> Fotos { get; set; }
	}
}	

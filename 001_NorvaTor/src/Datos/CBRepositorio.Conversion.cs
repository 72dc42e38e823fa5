using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorvaTor.Core.Datos
{
	public partial class CBRepositorio
	{
		/// <summary>
		/// Convierte las propiedades de un documento Couchbase al objeto del documento.
		/// </summary>
		private T DictToObject<T>(IDictionary<string, object> propiedades) where T : class, IDocBase, new()
		{
			if (propiedades == null)
				return default(T);
			// Round-trips through JSON, so stored keys must match property names; keys with no
			// matching property are ignored. Null input gives null.
			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(propiedades));
		}
	}
}

/*
 * Makes Json.NET treat types marked [DataContract] as opt-out instead of opt-in, so every public
 * member is serialized rather than only those with [DataMember]. The check unwraps Nullable<T> and
 * takes the first DataContractAttribute from the sequence BaseTypesAndSelf yields. It leaves the
 * mode alone when the type carries its own [JsonObject], and any mode other than OptIn passes
 * through unchanged. The property list and the object contract get the same adjusted mode, so they
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CyvoMex.Utilerias.Clases
{
	public class AllPropertiesResolver : DefaultContractResolver
	{
		static MemberSerialization RemoveDataContractAttributeMemberSerialization(Type type, MemberSerialization memberSerialization)
		{
			if (memberSerialization == MemberSerialization.OptIn)
			{
				type = Nullable.GetUnderlyingType(type) ?? type;
				DataContractAttribute dataContractAttribute = type.BaseTypesAndSelf()
					.Select(t => t.GetCustomAttribute<DataContractAttribute>())
					.FirstOrDefault(a => a != null);
				var jsonObjectAttribute = type.GetCustomAttribute<JsonObjectAttribute>();
				if (dataContractAttribute != null && jsonObjectAttribute == null)
					memberSerialization = MemberSerialization.OptOut;
			}
			return memberSerialization;
		}

		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			var list = base.CreateProperties(type, RemoveDataContractAttributeMemberSerialization(type, memberSerialization));
			return list;
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			var newVariableName = base.CreateObjectContract(objectType);
			newVariableName.MemberSerialization = RemoveDataContractAttributeMemberSerialization(objectType, newVariableName.MemberSerialization);
			return newVariableName;
		}
	}
}

/*
 * Tells the Android runtime how to map Java class names in one package to managed types, so that
 * Java objects of those classes are wrapped in the right managed type. RegisterPackages pairs the
 * package prefix with a lookup function. That function builds its name table lazily on the first
 * call and resolves entries through Lookup.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2072:Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.", Justification="Type name must match what's in the registry.")]
		public static void RegisterPackages ()
		{
			global::Android.Runtime.TypeManager.RegisterPackages (
					new string[]{
						"com/afollestad/sectionedrecyclerview",
					},
					new global::System.Converter<string, global::System.Type>[]{
						new global::System.Converter<string, global::System.Type> (lookup_com_afollestad_sectionedrecyclerview_package),
					}
			);
		}

		/// <summary>
		/// Maps a Java name such as "com/afollestad/sectionedrecyclerview/ItemCoord" to
		/// "SectionedRecyclerview.Droid.ItemCoord" through the colon-separated table, then loads
		/// that type; a name that is not listed yields null.
		/// </summary>
		static Type? Lookup (string[] mappings, string javaType)
		{
			var typeName     = global::Android.Runtime.TypeManager.LookupTypeMapping (mappings, javaType);
			if (typeName == null)
				return null;
			return Type.GetType (typeName);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL3050:RequiresDynamicCode', 'DynamicallyAccessedMembersAttribute", Justification="Type name must match what's in the registry.")]
		static Type? lookup_com_afollestad_sectionedrecyclerview_package (string klass)
		{
			if (package_com_afollestad_sectionedrecyclerview_mappings == null) {
				package_com_afollestad_sectionedrecyclerview_mappings = new string[]{
					"com/afollestad/sectionedrecyclerview/BuildConfig:SectionedRecyclerview.Droid.BuildConfig",
					"com/afollestad/sectionedrecyclerview/ItemCoord:SectionedRecyclerview.Droid.ItemCoord",
					"com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter:SectionedRecyclerview.Droid.SectionedRecyclerViewAdapter",
					"com/afollestad/sectionedrecyclerview/SectionedViewHolder:SectionedRecyclerview.Droid.SectionedViewHolder",
				};
			}
			return Lookup (package_com_afollestad_sectionedrecyclerview_mappings, klass);
		}

		/// <summary>
		/// Null until the first lookup fills it; later lookups reuse the same array.
		/// </summary>
		static string[]? package_com_afollestad_sectionedrecyclerview_mappings;
	}
}

using System;
using System.Collections.Generic;

namespace CyvoMex.Utilerias.Clases
{
    public static class TypeExtensions
    {
        /// <summary>
        /// El tipo y sus clases base, del tipo hacia object.
        /// </summary>
        public static IEnumerable<Type> BaseTypesAndSelf(this Type type)
        {
            // The walk ends after object, whose BaseType is null. Interfaces are not included; for
            // string it yields string, then object.
            while (type != null)
            {
                yield return type;
                type = type.BaseType;
            }
        }
    }
}

/*
 * Two generic extension helpers. DistinctBy keeps the first element for each key, and Clone makes
 * a copy by serializing to JSON with Newtonsoft.Json and deserializing back.
 */
using System;
using System.Collections.Generic;

namespace NorvaTor.Core.Utilerias
{
    public static class ExtensionMethods
    {

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // HashSet.Add returns false for a key already seen, so later duplicates are
                // skipped lazily and in source order.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static T Clone<T>(this T instance)
        {
            var serializedString = Newtonsoft.Json.JsonConvert.SerializeObject(instance);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(serializedString);

        }

    }
}

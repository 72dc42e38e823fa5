/*
 * Keeps each instance's value in one static dictionary keyed by a per-instance id, and a single
 * lock guards every access.
 */
using System.Collections.Generic;

namespace CyvoMex
{
	public class HiddenReference<T>
	{
		static Dictionary<int, T> table = new Dictionary<int, T>();
		static int idgen = 0;

		int id;

		public HiddenReference()
		{
			lock (table) {
				id = idgen++;
			}
		}

		~HiddenReference()
		{
			lock (table) {
				table.Remove(id);
			}
		}

		public T Value {
			get {
				lock (table) {
					// Ids that were never set, or were removed by the finalizer, read as
					// default(T).
					if (table.TryGetValue(id, out _))
						return table[id];
					else
						return default(T);
				}
			}
			set {
				lock (table) {
					table[id] = value;
				}
			}
		}
	}
}

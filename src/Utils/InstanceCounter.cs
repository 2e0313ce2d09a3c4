using System;
using System.Collections.Generic;

namespace ValleRia.Utils {
	/// <summary>
	/// Numbers the instances of each type, starting at 1, for telling them apart in logs.
	/// </summary>
	public class InstanceCounter {
		#region Private and protected variables
		private static Dictionary<Type, int> s_counts = new Dictionary<Type, int>();

		private Type m_type;
		private int m_number;
		#endregion

		#region Constructor
		public InstanceCounter(Type _type) {
			m_type = _type;
			lock (s_counts) {
				int count;
				s_counts.TryGetValue(_type, out count);
				m_number = count + 1;
				s_counts[_type] = m_number;
			}
		}
		#endregion

		#region ToString
		public override string ToString() {
			return m_type.Name + "#" + m_number;
		}
		#endregion
	} // end class
} // end namespace

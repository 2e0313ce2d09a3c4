using System.Collections.Generic;

namespace ValleRia.Collections {
	/// <summary>
	/// This comparer wraps another comparer and reverses the order by which stuff gets sorted.
	/// </summary>
	/// <typeparam name="T">Collection type</typeparam>
	public sealed class ReverseComparer<T> : IComparer<T> {
		#region Private and protected variables
		private IComparer<T> m_comparer;
		#endregion
		
		#region Constructors 
		/// <summary>
		/// Creates the reverse comparer for objects that implement IComparable (String, Integer, etc.)
		/// </summary>
		public ReverseComparer() : this(Comparer<T>.Default) {}

		/// <summary>
		/// Creates a reverse comparer using a given comparer
		/// </summary>
		/// <param name="_comparer">The comparer to wrap</param>
		public ReverseComparer(IComparer<T> _comparer) {
			m_comparer = _comparer;
		}
		#endregion
		
		#region IComparer implementation  
		/// <summary>
		/// Compares two objects with a given reversed comparer
		/// </summary>
		/// <param name="a">Object 1</param>
		/// <param name="b">Object 2</param>
		/// <returns>Comparison order</returns>
		public int Compare(T a, T b) {
			// Swapping the arguments reverses the order without negating the result, which would
			// fail for int.MinValue. Compare(1, 2) asks the inner comparer for Compare(2, 1),
			// which is positive, so 2 sorts first.
			return m_comparer.Compare(b, a);
		}
		#endregion
	} // end class
} // end namespace

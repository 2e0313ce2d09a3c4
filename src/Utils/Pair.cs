namespace ValleRia.Utils {
	/// <summary>
	/// Two values held together
	/// </summary>
	public class Pair<A, B> {
		public A First { get; set; }
		public B Second { get; set; }

		public Pair(A _first, B _second) {
			First = _first;
			Second = _second;
		}
	} // end class
} // end namespace

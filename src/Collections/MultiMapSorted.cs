using System;
using System.Collections.Generic;
using ValleRia.Logging;

namespace ValleRia.Collections {
	/// <summary>
	/// This is a multimap of a sorted list of key-value pairs.
	/// </summary>
	/// <typeparam name="K">Dictionary key type</typeparam>
	/// <typeparam name="T">Dictionary value type</typeparam>
	public class MultiMapSorted<K,T> where K : IComparable<K> {
		/// <summary>
		/// Sorted list of key-value pairs
		/// </summary>
		private List<Pair> m_items;

		/// <summary>
		/// Comparer to sort the list of values with
		/// </summary>
		private IComparer<Pair> m_comparer;

		/// <summary>
		/// Creates a new MultiMapSorted object
		/// </summary>
		public MultiMapSorted() : this(Comparer<K>.Default) {}

		/// <summary>
		/// Creates a new MultiMapSorted object, using a custom comparer when sorting
		/// </summary>
		/// <param name="_comparer">Custom comparer</param>
		public MultiMapSorted(IComparer<K> _comparer) {
			// All pairs live in one list kept ascending by key under the given comparer. Lookups
			// and removals use Key.Equals rather than the comparer, so keys the comparer ranks
			// equal still stay distinct for those operations.
			m_items = new List<Pair>();
			m_comparer = new PairComparer(_comparer);
		}

		/// <summary>
		/// Adds a key and a value to the multimap
		/// </summary>
		/// <param name="_key">The key</param>
		/// <param name="_item">The value</param>
		public void Add(K _key, T _item) {
			// InsertSorted places the pair ahead of existing pairs with an equal key, so values
			// for one key read back newest first: Add(1, "a") then Add(1, "b") gives GetValues(1)
			// = ["b", "a"].
			m_items.InsertSorted(new Pair(_key, _item), m_comparer);
		}

		/// <summary>
		/// Removes all elements for a given _key
		/// </summary>
		/// <param name="_key">The key</param>
		/// <returns>The number of elements removed</returns>
		public int RemoveKey(K _key) {
			int startCount = Count;
			// The index advances only when nothing was removed, because RemoveAt shifts the next
			// pair into the current slot.
			for (int it = 0; it < m_items.Count; ) {
				if (m_items[it].Key.Equals( _key )) {
		        m_items.RemoveAt( it );
				} else {
				  ++it;
				}
			}
			return startCount - Count;
		}

		/// <summary>
		/// Removes one key-value pair from the map
		/// </summary>
		/// <param name="_key">The key</param>
		/// <param name="_item">The value</param>
		/// <returns>true if a key-value pair was successfully removed, false if not</returns>
		public bool Remove(K _key, T _item) {
			for (int i = 0; i < m_items.Count; ++i) {
				Pair p = m_items[i];
        // Key.Equals and Value.Equals are called on stored items, so stored keys and values must
        // be non-null.
        if (p.Key.Equals( _key )) {
          if (p.Value.Equals( _item )) {
            // Only the first match is removed, which among equal keys is the most recently added
            // one.
            m_items.RemoveAt( i );
            return true;
          }
        }
		  }
			return false;
		}

		/// <summary>
		/// Removes the first occurrence of value _item from the map
		/// </summary>
		/// <param name="_item">The item to search for</param>
		/// <returns>true if an item was successfully removed, false id not</returns>
		public bool Remove(T _item) {
			for (int i = 0; i < m_items.Count; ++i) {
		    // This matches by value alone and takes the first hit in key order, whatever its key.
		    if (m_items[i].Value.Equals( _item )) {
		      m_items.RemoveAt( i );
		      return true;
		    }
			}
			return false;
		}

		/// <summary>
		/// Clears all key-value pairs from the map
		/// </summary>
		public void Clear() {
			m_items.Clear();
		}

		/// <summary>
		/// Returns true if _key exists in the map
		/// </summary>
		/// <param name="_key">The key</param>
		/// <returns>true if _key exists in the map, false if not</returns>
		public bool ContainsKey(K _key) {
		  foreach (Pair p in m_items) {
		    if (p.Key.Equals( _key )) {
		      return true;
		    }
			}
			return false;
		}

		/// <summary>
		/// Returns true if the map contains a key-value pair matching _key and _item
		/// </summary>
		/// <param name="_key">The key to search for</param>
		/// <param name="_item">The value to search for</param>
		/// <returns>true if the pair exists in the map, false if not</returns>
		public bool ContainsValue(K _key, T _item) {
		  foreach (Pair p in m_items) {
        if (p.Key.Equals( _key )) {
          if (p.Value.Equals( _item )) {
            return true;
          }
        }
		  }
			return false;
		}

		/// <summary>
		/// Returns true if the map contains a pair whose value matches _item
		/// </summary>
		/// <param name="_item">The value to search for</param>
		/// <returns>true if the value exists in the map, false if not</returns>
		public bool ContainsValue(T _item) {
			foreach (Pair p in m_items) {
				if (p.Value.Equals( _item )) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets all the values associated with a given key. 
		/// </summary>
		/// <param name="_key">The key</param>
		/// <returns>A list of all values associated with the provided key</returns>
		public List<T> this[K _key] {
			get { return GetValues(_key); }
		}

		/// <summary>
		/// Gets all the values associated with a given key
		/// </summary>
		/// <param name="_key">The key</param>
		/// <returns>A new list of all values associated with the provided key</returns>
		public List<T> GetValues(K _key) {
			// Scans every pair and returns a new list. Changing that list does not affect the map.
			List<T> ret = new List<T>();
      foreach (Pair p in m_items) {
        if (p.Key.Equals( _key )) {
          ret.Add( p.Value );
        }
      }

			return ret;
		}

		/// <summary>
		/// Returns a list of all key-value pairs. List is sorted based on keys.
		/// </summary>
		/// <returns>A list of all key-value pairs</returns>
		public List<Pair> GetValues() {
			// The copied list shares the Pair objects. Pair has no public setters, so the map
			// cannot be changed through the copy.
			return new List<Pair>( m_items );
		}

		/// <summary>
		/// Gets the total count of values contained in this dictionary, regardless of keys
		/// </summary>
		public int Count {
			get {
				return m_items.Count;
			}
		}

		/// <summary>
		/// Gets the count of unique keys in this map
		/// </summary>
		public int KeyCount {
			get {
				// Each read rebuilds the distinct key list, and the cost of that scan grows with
				// the square of the pair count.
				return (Keys as List<K>).Count;
			}
		}

		/// <summary>
		/// Gets a list of keys
		/// </summary>
		public IEnumerable<K> Keys {
		  get {
				List<K> ret = new List<K>();
				foreach (Pair p in m_items) {
					// Keys come out in sorted order, each once. Duplicates are judged by the
					// default equality of K.
					if (!ret.Contains(p.Key)) {
						ret.Add(p.Key);
					}
				}
				return ret;
		  }
		}

		/// <summary>
		/// Holds a single key-value pair
		/// </summary>
		public class Pair {
			/// <summary>
			/// The key
			/// </summary>
			public K Key { get; private set; }

			/// <summary>
			/// The value
			/// </summary>
			public T Value { get; private set; }

			/// <summary>
			/// Creates a new Key-value pair
			/// </summary>
			/// <param name="_key">Key</param>
			/// <param name="_value">Value</param>
			public Pair(K _key, T _value) {
				Key = _key;
				Value = _value;
			}

			public override string ToString() {
				// Key and Value must be non-null here.
				return string.Format("({0}, {1})", Key.ToString(), Value.ToString());
			}
		}

		/// <summary>
		/// Compares two pairs using a given comparer
		/// </summary>
		private class PairComparer : IComparer<Pair> {
			/// <summary>
			/// Inner comparer
			/// </summary>
			private IComparer<K> m_keyComparer;

			/// <summary>
			/// Comparer-decorator constructor
			/// </summary>
			/// <param name="_keyComparer">The comparer used on the keys</param>
			public PairComparer(IComparer<K> _keyComparer) {
				m_keyComparer = _keyComparer;
			}

			/// <summary>
			/// Uses m_keyComparer to compare two Pair objects using their keys
			/// </summary>
			/// <param name="a">Pair A</param>
			/// <param name="b">Pair B</param>
			/// <returns>See IComparer.Compare documentation</returns>
			public int Compare(Pair a, Pair b) {
				// Only keys are compared, so values never affect where a pair is placed.
				return m_keyComparer.Compare(a.Key, b.Key);
			}
		}
	} // end class
} // end namespace

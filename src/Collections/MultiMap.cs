using System;
using System.Collections.Generic;
using System.Linq;

namespace ValleRia.Collections {
	/// <summary>
	/// This is a Dictionary where each key has multiple associated values.
	/// </summary>
	/// <typeparam name="K">Dictionary key type</typeparam>
	/// <typeparam name="T">Dictionary value type</typeparam>
	public class MultiMap<K, T> {
		/// <summary>
		/// Internal dictionary holds a list of associated values for each key
		/// </summary>
		private Dictionary<K, List<T>> m_dictionary = null;

		/// <summary>
		/// Creates a new MultiMap object
		/// </summary>
		public MultiMap() {
			// Each stored key maps to a list holding at least one value. Remove(key, item) drops
			// the key when its last value goes.
			m_dictionary = new Dictionary<K, List<T>>();
		}

	   /// <summary>
	   /// Adds a key value pair to this dictionary
	   /// </summary>
	   /// <param name="_key">The key</param>
	   /// <param name="_item">The value</param>
	   public void Add(K _key, T _item) {
			List<T> list;
		  // The first value added for a key creates its list.
		  if (!m_dictionary.TryGetValue( _key, out list )) {
				list = new List<T>();
				m_dictionary.Add( _key, list );
			}
			// Duplicates are kept: adding the same value twice stores it twice, and Remove(key,
			// item) takes out one copy.
			list.Add( _item );
		}

	   /// <summary>
	   /// Removes all items associated with a given key
	   /// </summary>
	   /// <param name="_key">The key</param>
	   /// <returns>true if removal succeeded, false if not</returns>
		public bool Remove(K _key) {
		  return m_dictionary.Remove( _key );
		}

	   /// <summary>
	   /// Removes a value associated with a given key from this dictionary
	   /// </summary>
	   /// <param name="_key">The key</param>
	   /// <param name="_item">The value to remove. If multiple such value exist, only one of them is removed.</param>
	   /// <returns>true if removal succeeded, false if not</returns>
		public bool Remove(K _key, T _item) {
			List<T> list;
		  if (m_dictionary.TryGetValue(_key, out list)) {
			  if (list.Remove( _item )) {
		        // Dropping the emptied list keeps ContainsKey and KeyCount limited to keys that
		        // still have values.
		        if (list.Count == 0) {
					  Remove( _key );
				  }
				  return true;
			  }
			  return false;
			}
		  return false;
		}

		/// <summary>
		/// Clears all items from this dictionary
		/// </summary>
		public void Clear() {
			m_dictionary.Clear();
		}

	   /// <summary>
	   /// Returns true if the dictionary contains any values associated with a given key
	   /// </summary>
	   /// <param name="_key">The key to check</param>
	   /// <returns>true if the key is present in the dictionary, false if not</returns>
		public bool ContainsKey(K _key) {
			return m_dictionary.ContainsKey( _key );
		}

	   /// <summary>
	   /// Returns true if the dictionary contains a given Key-Value pair
	   /// </summary>
	   /// <param name="_key">The key to check</param>
	   /// <param name="_item">The item to check</param>
	   /// <returns>true if the dictionary contains a given Key-Value pair, false if not</returns>
		public bool ContainsValue(K _key, T _item) {
			List<T> list;
			if (!m_dictionary.TryGetValue(_key, out list)) {
				return false;
		  }

		  if (list.Contains( _item )) {
		      return true;
			}

			return false;
		}

	  /// <summary>
	  /// Indexer for this key-multivalue dictionary
	  /// </summary>
	  /// <param name="_key">The key</param>
	  /// <returns>All the values associated with the provided key</returns>
		public List<T> this[K _key] {
			get {
				return GetValues(_key);
			}
		}

	   /// <summary>
	   /// Returns all items associated with a specific Key
	   /// </summary>
	   /// <param name="_key">The key</param>
	   /// <returns>All the values associated with the provided key</returns>
		public List<T> GetValues(K _key) {
			// An existing key returns the stored list itself, so the caller's changes change the
			// map, and emptying that list leaves the key with no values. A missing key gets a new
			// empty list that is not stored.
			List<T> list = null;
		  if (!m_dictionary.TryGetValue(_key, out list)) {
		    list = new List<T>();
		  }
		  return list;
		}

		/// <summary>
		/// Gets the total count of values contained in this dictionary, regardless of keys
		/// </summary>
		public int Count {
			get {
			  // This counts values, not keys: key a with two values and key b with one gives 3,
			  // while KeyCount gives 2.
			  int cnt = 0;
			  foreach (K key in m_dictionary.Keys) {
			    cnt += m_dictionary[key].Count;
			  }
			  return cnt;
			}
		}

		public int KeyCount {
	    get {
	      return m_dictionary.Keys.Count;
	    }
	  }

		public IEnumerable<K> Keys {
		  get {
		    return m_dictionary.Keys;
		  }
		}
	} // end class
} // end namespace

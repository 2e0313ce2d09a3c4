using System;
using System.Collections.Generic;
using System.Linq;

namespace ValleRia.Collections {
	/// <summary>
	/// This class defines a bunch of extension methods for IDictionary.
	/// </summary>
	public static class DictionaryExtensions {
		/// <summary>
		/// Returns a human-readable string containing the KVPs in this dictionary, which can be ordered with an optional order-by parameter
		/// </summary>
		/// <typeparam name="TKey">Dictionary key type</typeparam>
		/// <typeparam name="TVal">Dictionary value type</typeparam>
		/// <param name="_dic">The dictionary</param>
		/// <param name="_orderBy">Optional order-by function</param>
		/// <returns>A string showing the dictionary contents</returns>
		public static string Dump<TKey, TVal>(this IDictionary<TKey, TVal> _dic, Func<KeyValuePair<TKey, TVal>, TKey> _orderBy=null) {
			// A null dictionary prints as {null} instead of throwing.
			if (_dic == null) {
				return "{null}";
			}

			List<string> items = new List<string>();
			string valFmtStr = "\"{0}\": {1}";

			IEnumerable<KeyValuePair<TKey, TVal>> orderedDic;

			if (_orderBy != null) {
				orderedDic = _dic.OrderBy(_orderBy);				
			} else {
				orderedDic = _dic;
			}

			foreach (KeyValuePair<TKey, TVal> kvp in orderedDic) {
				string valStr;
				if (kvp.Value is string) {
					valStr = "\"" + kvp.Value + "\"";
				} else {
					// Only nested dictionaries with the same key and value types are expanded
					// recursively. Any other value falls through to ToString.
					if (kvp.Value is IDictionary<TKey, TVal>) {
						valStr = Dump(kvp.Value as IDictionary<TKey, TVal>);
					} else {
						// string.Format writes a null argument as empty text, so a null value
						// prints as the quoted key and a colon with nothing after it.
						valStr = (kvp.Value != null) ? kvp.Value.ToString() : null;
					}
				}
				items.Add(string.Format(valFmtStr, kvp.Key, valStr));
			}
			return "[Dict:" + items.Count + "] {" + string.Join(", ", items.ToArray()) + "}";
		}
		/// <summary>
		/// Searches for the specified key and returns the associated value. If no value is found, returns a fallback value.
		/// </summary>
		/// <typeparam name="TKey">Dictionary key type</typeparam>
		/// <typeparam name="TVal">Dictionary value type</typeparam>
		/// <param name="_dic">The dictionary</param>
		/// <param name="_key">The dictionary key</param>
		/// <param name="_fallback">The fallback value to be returned when value is not found, default(TVal) when omitted</param>
		/// <returns>The value found, if any, or a fallback value</returns>
		public static TVal Get<TKey, TVal>(this IDictionary<TKey, TVal> _dic, TKey _key, TVal _fallback=default(TVal)) {
			TVal val;
			// Only a missing key yields the fallback. A key stored with a null or default value
			// returns that value.
			if (!_dic.TryGetValue(_key, out val)) {
				return _fallback;
			}
			return val;
		}
	}
}

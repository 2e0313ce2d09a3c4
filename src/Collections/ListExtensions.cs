using System;
using System.Collections.Generic;
using System.Linq;

namespace ValleRia.Collections {
	/// <summary>
	/// Various IList extensions
	/// </summary>
	public static class ListExtensions {
		/// <summary>
		/// Inserts a value into an IList on the first location where the value is smaller than an existing value, thus creating an ascending sorted list
		/// </summary>
		/// <typeparam name="T">Value type</typeparam>
		/// <param name="_list">IList to insert the value into</param>
		/// <param name="_val">Value to insert into IList</param>
		public static void InsertSorted<T>(this IList<T> _list, T _val) {
			InsertSorted(_list, _val, Comparer<T>.Default);
		}


		/// <summary>
		/// Inserts a value into an IList on the first location where the value is smaller than an existing value, thus creating an ascending sorted list, using a given comparer
		/// </summary>
		/// <typeparam name="T">Value type</typeparam>
		/// <param name="_list">IList to insert the value into</param>
		/// <param name="_val">Value to insert into IList</param>
		/// <param name="_cmp">Comparer to use when inserting into the IList</param>
		public static void InsertSorted<T>(this IList<T> _list, T _val, IComparer<T> _cmp) {
			// The list must already be ascending under _cmp. The value goes before the first
			// element it is less than or equal to, so it lands ahead of existing equal items:
			// inserting 3 into [1, 3, 3, 5] puts it at index 1.
			for (int i = 0; i < _list.Count; i++) {
				if (_cmp.Compare(_val, _list[i]) <= 0) {
					_list.Insert(i, _val);
					return;
				}
			}

			// This is reached on an empty list, or when the value is greater than every element.
			_list.Add(_val);
		}

		/// <summary>
		/// Inserts a value into an IList on the first location where the value is greater than an existing value, thus creating a descending sorted list
		/// </summary>
		/// <typeparam name="T">Value type</typeparam>
		/// <param name="_list">IList to insert the value into</param>
		/// <param name="_val">Value to insert into IList</param>
		public static void AppendSorted<T>(this IList<T> _list, T _val) {
			AppendSorted(_list, _val, Comparer<T>.Default);
		}


		/// <summary>
		/// Inserts a value into an IList on the first location where the value is greater than an existing value, thus creating a descending sorted list, using a given comparer
		/// </summary>
		/// <typeparam name="T">Value type</typeparam>
		/// <param name="_list">IList to insert the value into</param>
		/// <param name="_val">Value to insert into IList</param>
		/// <param name="_cmp">Comparer to use when inserting into the IList</param>
		public static void AppendSorted<T>(this IList<T> _list, T _val, IComparer<T> _cmp) {
			// Scans from the end and inserts right after the last element the value is strictly
			// greater than. On [1, 3, 3, 5], inserting 3 stops at the 1 and goes to index 1.
			for (int i = _list.Count - 1; i >= 0; i--) {
				if (_cmp.Compare(_val, _list[i]) > 0) {
					_list.Insert(i + 1, _val);
					return;
				}
			}

			// No element is smaller than the value, or the list is empty, so the value goes to the
			// front.
			_list.Insert(0, _val);
		}

		/// <summary>
		/// Returns a human-readable string containing the items in this list, which can be ordered with an optional order-by parameter
		/// </summary>
		/// <typeparam name="T">List item type</typeparam>
		/// <param name="_list">The list</param>
		/// <param name="_orderBy">Optional order-by function</param>
		/// <returns>A string showing the list contents</returns>
		public static string Dump<T>(this IList<T> _list, Func<T, T> _orderBy=null) {
			List<string> items = new List<string>();

			IEnumerable<T> orderedList;
			if (_orderBy != null) {
				// _orderBy returns the sort key for each item, and that key must be of the item's
				// own type.
				orderedList = _list.OrderBy(_orderBy);
			} else {
				orderedList = _list;
			}

			foreach (T t in orderedList) {
				// ToString is called on each item, so the list must hold no null items.
				items.Add(t.ToString());
			}
			return "[List:" + items.Count + "] {" + string.Join(", ", items.ToArray()) + "}";
		}

		/// <summary>
		/// Converter function that maps elements of a list from one type to another using the _converter function. 
		/// </summary>
		/// <typeparam name="TInput">Item type we are translating from</typeparam>
		/// <typeparam name="TOutput">Item type we are translating to</typeparam>
		/// <param name="_list">The list</param>
		/// <param name="_converter">Converter function that maps elements from one type to another.</param>
		/// <returns>A new list containing items translated to the new type.</returns>
		public static List<TOutput> ConvertAll<TInput, TOutput>(this List<TInput> _list, Converter<TInput, TOutput> _converter) {
			List<TOutput> outputList = new List<TOutput>();
			
			// The output keeps the input's order and count. The input list is not modified.
			foreach (TInput input in _list) {
				outputList.Add(_converter(input));
			}

			return outputList;
		}
	} // end class
} // end namespace

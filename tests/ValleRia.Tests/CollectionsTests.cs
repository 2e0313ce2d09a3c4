/*
 * Pins down the collection helpers: duplicate values and emptied keys in MultiMap, key order and
 * newest-first equal keys in MultiMapSorted, reversed and sorted inserts on lists, and the
 * fallback and exact Dump text of dictionaries.
 */
using System.Collections.Generic;
using ValleRia.Collections;
using Xunit;

namespace ValleRia.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void MultiMapKeepsDuplicatesAndDropsEmptiedKeys()
		{
			MultiMap<string, int> map = new MultiMap<string, int>();
			map.Add("a", 1);
			// The same pair added twice is kept twice, so Count is 3 while KeyCount is 2.
			map.Add("a", 1);
			map.Add("b", 2);
			Assert.Equal(3, map.Count);
			Assert.Equal(2, map.KeyCount);

			Assert.True(map.Remove("a", 1));
			Assert.Equal(new[] { 1 }, map["a"]);
			// Removing the last value drops the key, so a further Remove returns false.
			Assert.True(map.Remove("a", 1));
			Assert.False(map.ContainsKey("a"));
			Assert.False(map.Remove("a", 1));
			Assert.Empty(map.GetValues("missing"));
			Assert.False(map.ContainsKey("missing"));
		}

		[Fact]
		public void MultiMapSortedOrdersKeysAndReadsEqualKeysNewestFirst()
		{
			MultiMapSorted<int, string> map = new MultiMapSorted<int, string>();
			map.Add(2, "x");
			map.Add(1, "a");
			map.Add(1, "b");
			map.Add(3, "y");
			Assert.Equal(new[] { "b", "a" }, map.GetValues(1));
			Assert.Equal(new[] { 1, 2, 3 }, map.Keys);
			Assert.Equal(3, map.KeyCount);

			Assert.True(map.Remove("x"));
			Assert.False(map.ContainsValue(2, "x"));
			Assert.Equal(2, map.RemoveKey(1));
			Assert.Equal("(3, y)", Assert.Single(map.GetValues()).ToString());
		}

		[Fact]
		public void ReverseComparerAndSortedInsertsPlaceEqualItemsAsDocumented()
		{
			ReverseComparer<int> reverse = new ReverseComparer<int>();
			Assert.True(reverse.Compare(1, 2) > 0);
			Assert.True(reverse.Compare(int.MinValue, 0) > 0);

			List<int> ascending = new List<int> { 1, 3, 5 };
			ascending.InsertSorted(4);
			ascending.InsertSorted(0);
			Assert.Equal(new[] { 0, 1, 3, 4, 5 }, ascending);

			List<int> descending = new List<int> { 5, 3, 1 };
			descending.AppendSorted(4, reverse);
			descending.AppendSorted(9, reverse);
			Assert.Equal(new[] { 9, 5, 4, 3, 1 }, descending);
			// Dump orders by the selector, here -_i, so {2, 3, 1} prints as 3, 2, 1.
			Assert.Equal("[List:3] {3, 2, 1}", new List<int> { 2, 3, 1 }.Dump(_i => -_i));
			Assert.Equal(new List<string> { "1", "2" }, new List<int> { 1, 2 }.ConvertAll<int, string>(_i => _i.ToString()));
		}

		[Fact]
		public void DictionaryGetFallsBackOnlyForMissingKeysAndDumpExpandsNestedMaps()
		{
			Dictionary<string, object> dic = new Dictionary<string, object> { { "s", "text" }, { "n", null } };
			// A stored null is returned as is; only a missing key falls back, and without a
			// fallback gives null.
			Assert.Null(dic.Get("n", "fallback"));
			Assert.Equal("fallback", dic.Get("missing", "fallback"));
			Assert.Null(dic.Get("missing"));

			dic["d"] = new Dictionary<string, object> { { "i", 1 } };
			// Keys print sorted, strings quoted, null as nothing, and the nested map inline.
			Assert.Equal("[Dict:3] {\"d\": [Dict:1] {\"i\": 1}, \"n\": , \"s\": \"text\"}", dic.Dump(_kvp => _kvp.Key));
			// A null dictionary dumps as {null}.
			Assert.Equal("{null}", ((IDictionary<string, object>)null).Dump());
		}
	}
}

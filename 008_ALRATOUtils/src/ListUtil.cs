/*
 * Compares two lists in order, returning false as soon as the counts or any pair of elements
 * differ. List<T> implements both IList<T> and IReadOnlyList<T>, so the List overload lets such
 * calls resolve. Elements are compared with object.Equals, which treats two nulls as equal, or
 * with a supplied Comparer delegate.
 */
using System;
using System.Collections.Generic;

namespace ALRATO.Utils;

public class ListUtil
{
	public delegate bool Comparer<in T>(T item1, T item2);
	
	public static bool ListsAreEqual<T>(IReadOnlyList<T> list1, IReadOnlyList<T> list2)
	{
		if (list1.Count != list2.Count) return false;
		for (int i = 0; i < list1.Count; i++)					
		{
			if (!Equals(list1[i], list2[i])) return false;
		}
		return true;
	}
	
	public static bool ListsAreEqual<T>(IList<T> list1, IList<T> list2)
	{
		if (list1.Count != list2.Count) return false;
		for (int i = 0; i < list1.Count; i++)					
		{
			if (!Equals(list1[i], list2[i])) return false;
		}
		return true;
	}
	
	public static bool ListsAreEqual<T>(List<T> list1, List<T> list2)
	{
		if (list1.Count != list2.Count) return false;
		for (int i = 0; i < list1.Count; i++)					
		{
			if (!Equals(list1[i], list2[i])) return false;
		}
		return true;
	}
	
	public static bool ListsAreEqual<T>(IReadOnlyList<T> list1, IReadOnlyList<T> list2, Comparer<T> comparer)
	{
		if (list1.Count != list2.Count) return false;
		for (int i = 0; i < list1.Count; i++)					
		{
			if (!comparer.Invoke(list1[i], list2[i])) return false;
		}
		return true;
	}
}

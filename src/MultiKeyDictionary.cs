/*
 * Two-level map: each T1 key holds an inner dictionary from T2 to T3.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public new Dictionary<T2, T3> this [T1 key]
	{
		get
		{
			// Reading a missing outer key adds an empty inner map first.
			if (!ContainsKey(key)) Add(key, new Dictionary<T2, T3>());
			Dictionary<T2, T3> value;
			TryGetValue(key, out value);
			return value;
		}
	}
	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> inner;
		TryGetValue(key1, out inner);
		if (inner == null) return false;
		return inner.ContainsKey(key2);
	}
}

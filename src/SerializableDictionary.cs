/*
 * A dictionary that can be serialized: the keys and values are kept in two parallel lists (what the
 * inspector or a prefab fills), and turned into a Dictionary the first time it is asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue>
{
	[SerializeField]
	private List<TKey> m_keys = new List<TKey>();

	[SerializeField]
	private List<TValue> m_values = new List<TValue>();

	[NonSerialized]
	private Dictionary<TKey, TValue> m_dictionary;

	public Dictionary<TKey, TValue> GetDictionary()
	{
		if( m_dictionary == null )
		{
			m_dictionary = new Dictionary<TKey, TValue>();
			for( int i = 0; i < m_keys.Count; ++i )
			{
				m_dictionary[m_keys[i]] = m_values[i];
			}
		}
		return m_dictionary;
	}

	public TKey[] GetKeys()
	{
		return m_keys.ToArray();
	}
}

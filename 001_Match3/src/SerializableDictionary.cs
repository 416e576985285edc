using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A dictionary the inspector can edit: keys and values in two lists, kept in the order they were added.</summary>
[Serializable]
public class SerializableDictionary<TKey, TValue>
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();
    [SerializeField]
    private List<TValue> values = new List<TValue>();

    public List<TKey> Keys
    {
        get { return keys; }
    }

    public List<TValue> Values
    {
        get { return values; }
    }

    public TValue this[TKey key]
    {
        get
        {
            int index = keys.IndexOf(key);
            if (index < 0)
            {
                throw new KeyNotFoundException(key.ToString());
            }
            return values[index];
        }
    }

    public void Add(TKey key, TValue value)
    {
        if (keys.Contains(key))
        {
            throw new ArgumentException("An item with the same key has already been added: " + key);
        }
        keys.Add(key);
        values.Add(value);
    }
}

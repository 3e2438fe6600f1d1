/*
 * Lets Unity serialize a Dictionary by copying its entries into parallel key and value lists
 * before serialization and rebuilding the dictionary from those lists afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 系列化的词典
 */
[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    List<TKey> _keys;

    [SerializeField]
    List<TValue> _values;

    public SerializableDictionary()
    {
        
    }

    public void OnBeforeSerialize()
    {
        this._keys = new List<TKey>(this.Count);
        this._values = new List<TValue>(this.Count);

        foreach (KeyValuePair<TKey, TValue> kvp in this)
        {
            this._keys.Add(kvp.Key);
            this._values.Add(kvp.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        this.Clear();

        // Only pairs present in both lists are restored; with 3 keys and 2 values, the third key
        // is dropped.
        int count = Mathf.Min(this._keys.Count, this._values.Count);

        for (int i = 0; i < count; ++i)
        {
            this.Add(this._keys[i], this._values[i]);
        }
    }
}

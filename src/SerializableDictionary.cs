using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A serializable dictionary that can be used to store key-value pairs
/// Adapted from https://wiki.unity3d.com/index.php/Serializabledictionary.
/// </summary>
/// <typeparam name="TKey">data type for the key.</typeparam>
/// <typeparam name="TValue">data type for the value.</typeparam>
[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// Lists to store the keys and values of the dictionary
    /// </summary>
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    /// <summary>
    /// Save the dictionary to lists before serialization.
    /// </summary>
    public void OnBeforeSerialize()
    {
        // The lists are rebuilt each time, so they mirror the dictionary exactly.
        keys.Clear();
        values.Clear();
        foreach (var kvp in this)
        {
            keys.Add(kvp.Key);
            values.Add(kvp.Value);
        }
    }

    /// <summary>
    /// Call when the dictionary is deserialized. It will repopulate the dictionary from the lists.
    /// </summary>
    public void OnAfterDeserialize()
    {
        this.Clear();

        // Mismatched lists leave the dictionary empty.
        if (keys.Count != values.Count)
        {
            Debug.LogError("Error deserializing dictionary. Keys and values count do not match.");
            return;
        }

        for (int i = 0; i < Mathf.Min(keys.Count, values.Count); i++)
        {
            // Dictionary.Add throws if the lists hold a duplicate key.
            this.Add(keys[i], values[i]);
        }
    }
}

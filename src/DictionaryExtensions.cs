/*
 * Inserts or overwrites entries, flattens a dictionary into matching key and value arrays, and
 * refills it from such arrays by pairing index i in both.
 */
using System.Collections.Generic;

using UnityEngine;



public static class DictionaryExtensions

{

    public static void AddOrSet<T, TU>(this Dictionary<T, TU> dictionary, T key, TU val)

    {

        if (dictionary.ContainsKey(key))

        {

            dictionary[key] = val;

        }

        else

            dictionary.Add(key, val);

    }



    /// <summary>
    /// Keys and values share indices. For example, {a:1, b:2} gives keys [a, b] and vals [1, 2], in
    /// the dictionary's enumeration order.
    /// </summary>
    public static void CreateParallelArrays<T, TU>(this Dictionary<T, TU> dictionary, out T[] keys, out TU[] vals)

    {

        keys = new T[dictionary.Count];

        vals = new TU[dictionary.Count];

        int i = 0;

        foreach (T key in dictionary.Keys)

        {

            keys[i] = key;

            vals[i] = dictionary[key];

            i++;

        }

    }



    public static void BuildFromParallelArrays<T, TU>(this Dictionary<T, TU> dictionary, T[] keys, TU[] vals)

    {

        if (dictionary == null)

            dictionary = new Dictionary<T, TU>();

        else

            dictionary.Clear();

        // Add throws on a duplicate key, and vals must be at least as long as keys.
        for (int i = 0; i < keys.Length; i++)

        {

            dictionary.Add(keys[i], vals[i]);

        }

    }

    /// <summary>
    /// Returns the stored value, or stores and returns defaultVal when the key is absent.
    /// </summary>
    public static TU GetOrSet<T, TU>(this Dictionary<T, TU> dictionary, T key, TU defaultVal)

    {

        TU val = defaultVal;

        if (!dictionary.TryGetValue(key, out val))

        {

            val = defaultVal;

            dictionary.Add(key, defaultVal);

        }

        return val;

    }

}

/*
 * Removes nulls from a list, reads its last item, swaps two indices, returns a shuffled copy and
 * clones ScriptableObjects.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



public static class ListExtensions

{

    /// <summary>
    /// Removes the first null it finds and then restarts from the beginning by recursion, so each
    /// null costs one extra pass.
    /// </summary>
    public static void Validate<T>(this List<T> listToClean)

    {

        for (int i = 0; i < listToClean.Count; i++)

        {

            if (listToClean[i] == null)

            {

                listToClean.RemoveAt(i);

                Validate(listToClean);

                return;

            }

        }

    }



    public static T Last<T>(this List<T> list)

    {

        // Throws on an empty list, since index -1 is out of range.
        return list[list.Count - 1];

    }



    public static void Swap<T>(this List<T> list, int indexToSwap, int indexToSwapTo)

    {

        T tempVal = list[indexToSwapTo];

        list[indexToSwapTo] = list[indexToSwap];

        list[indexToSwap] = tempVal;

    }



    //Returns a shuffled copy of the list, using a provided Random instance. Example 'deck.Shuffle(new Random())'.

    public static List<T> Shuffle<T>(this List<T> list, System.Random random)

    {

        var copy = new List<T>(list);

        for (int i = 0; i < copy.Count; i++)

        {

            var temp = copy[i];

            // This is a Fisher–Yates shuffle: each position takes a random item from itself to the
            // end. Because it works on a copy, the source list is left unchanged.
            var randomIndex = random.Next(i, copy.Count);

            copy[i] = copy[randomIndex];

            copy[randomIndex] = temp;

        }

        return copy;

    }



    //This is for when you want to create a COPY of all the items in a list and have unique versions of them to modify. 

    public static List<T> CreateInstances<T>(this List<T> originals) where T : ScriptableObject

    {

        List<T> instances = new List<T>();

        for(int i = 0; i < originals.Count; i++)

        {

            // Each Instantiate call makes a separate object, so edits to the returned list leave
            // the originals untouched.
            T newObj = UnityEngine.Object.Instantiate(originals[i]);

            instances.Add(newObj);

        }

        return instances;

    }

}

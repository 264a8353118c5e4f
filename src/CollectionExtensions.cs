/*
 * Static extension helpers for arrays, lists and other collections, most of them drawing from
 * Unity's global Random, so their picks follow whatever seed Random.InitState last set. The random
 * and weighted pickers index straight into the collection, and Shuffle is built on Swap. The
 * nth-order-statistic code runs quickselect through a private partition step that reorders the
 * list in place. Filtering copies matches into a caller array or a new list, and a last helper
 * strips repeated and null Unity objects.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CollectionExtensions 
{
    #region Extensions

	public static T[] GetValues<T>() 
    {
        // T must be an enum type, since the cast relies on Enum.GetValues returning an array of
        // that enum.
        return (T[])System.Enum.GetValues(typeof(T));
    }

    public static bool NullOrEmpty<T>(this T[] array)
    {
        return array == null || array.Length < 1;
    }

    public static bool NullOrEmpty<T>(this IList<T> list)
    {
        return list == null || list.Count < 1;
    }

    public static int GetRandomIndex<T>(this T[] array)
    {
        return Random.Range(0, array.Length);
    }

    public static int GetRandomIndex<T>(this IList<T> list)
    {
        return Random.Range(0, list.Count);
    }

    public static T GetRandomElement<T>(this T[] array)
    {
        if (array.Length == 0)
            return default(T);

        return array[Random.Range(0, array.Length)];
    }

    public static T GetRandomElement<T>(this IList<T> list)
    {
        if (list.Count <= 0)
            return default(T);

        return list[Random.Range(0, list.Count)];
    }

    public static T GetRandomElement<T>(this ICollection<T> collection)
    {
        int index = 0;
        // Walks the collection until the count passes a random target, so a target of 2 returns
        // the third element; an empty collection never enters the loop and yields default.
        int target = Random.Range(0, collection.Count);
        foreach (T element in collection)
        {
            index += 1;
            if (index > target)
                return element;
        }
        return default(T);
    }

    public delegate int WeightGetter<T>(T item);
    /// <summary>
    /// Total weight is summed first, then the running sum is compared to a target in 1..max, so
    /// with weights {2,3} the first item wins 2 of 5 draws and a zero weight is never picked.
    /// </summary>
    public static T GetWeightedRandomElement<T>(this T[] array, WeightGetter<T> weight)
    {
        int max = 0;

        foreach (T a in array)
            max += weight(a);

        float target = Random.Range(1, max+1);

        int accum = 0;
        for (int i = 0; i < array.Length; i++)
        {
            accum += weight(array[i]);
            if (accum >= target)
                return array[i];
        }
        // Reached only when no running sum meets the target, as with an empty array or all weights
        // zero.
        return default(T);
    }

    public static T GetWeightedRandomElement<T>(this IList<T> list, WeightGetter<T> weight)
    {
        int max = 0;

        foreach (T a in list)
            max += weight(a);

        float target = Random.Range(1, max+1);

        int accum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            accum += weight(list[i]);
            if (accum >= target)
                return list[i];
        }

        return default(T);
    }

    /// <summary>
    /// Same draw as the weighted pickers but over raw weights, returning the index: weights {1,0,3}
    /// give index 0 one draw in four and index 2 three in four, and -1 comes back when the weights
    /// sum to zero.
    /// </summary>
    public static int WeightedIndex(this int[] weights)
    {
        int max = 0;

        foreach (int a in weights)
            max += a;

        float target = Random.Range(1, max+1);

        int accum = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            accum += weights[i];
            if (accum >= target)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Each pass swaps a random one of the first i slots into slot i-1 (Fisher-Yates), so it stays
    /// in place on an empty list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count; i > 0; i--)
            list.Swap(i - 1, Random.Range(0, i));
    }

    public static void Swap<T>(this IList<T> list, int i, int j)
    {
        // Skips the copy when both indices match, which Shuffle hits whenever its random slot is
        // the current one.
        if (i == j)
            return;

        var temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }

    /// <summary>
    /// Copies matches into results in enumeration order and stops once every slot is filled,
    /// returning how many were written; slots past that count keep their old contents.
    /// </summary>
    public static int Filter<T>(this IEnumerable<T> candidates, T[] results, System.Predicate<T> predicate)
    {
        int count = 0;
        foreach (T candidate in candidates)
        {
            if (count >= results.Length)
                return count;

            if (predicate(candidate))
                results[count++] = candidate;
        }
        return count;
    }

    public static List<T> Filter<T>(this IEnumerable<T> candidates, System.Predicate<T> predicate)
    {
        List<T> list = new List<T>();
        foreach (T candidate in candidates)
        {
            if (predicate(candidate))
                list.Add(candidate);
        }
        return list;
    }

    #region NthOrderStatistics

    /// <summary>
    /// Lomuto partition over list[start..end]: with rnd a random element is first swapped into the
    /// pivot slot, otherwise the last element is the pivot; items not above the pivot move to the
    /// front, and the pivot lands just after them at the returned index, its final sorted place.
    /// </summary>
    private static int Partition<T>(this IList<T> list, int start, int end, System.Random rnd = null) where T : System.IComparable<T>
    {
        if (rnd != null)
            list.Swap(end, rnd.Next(start, end + 1));

        var pivot = list[end];
        int lastLow = start - 1;
        for (int i = start; i < end; i++)
        {
            if (list[i].CompareTo(pivot) <= 0)
                list.Swap(i, ++lastLow);
        }
        list.Swap(end, ++lastLow);
        return lastLow;
    }

    /// <summary>
    /// Returns the element that would sit at zero-based index n if the list were sorted ascending,
    /// leaving the list partly reordered; passing rnd randomizes the pivots.
    /// </summary>
    public static T NthOrderStatistic<T>(this IList<T> list, int n, System.Random rnd = null) where T : System.IComparable<T>
    {
        return list.NthOrderStatistic(n, 0, list.Count - 1, rnd);
    }

    static T NthOrderStatistic<T>(this IList<T> list, int n, int start, int end, System.Random rnd) where T : System.IComparable<T>
    {
        // Each partition fixes one element at its sorted index, and the search narrows to the side
        // holding n until a pivot lands exactly on n.
        while (true)
        {
            var pivotIndex = list.Partition(start, end, rnd);
            if (pivotIndex == n)
                return list[pivotIndex];

            if (n < pivotIndex)
                end = pivotIndex - 1;
            else
                start = pivotIndex + 1;
        }
    }

    #endregion


    public static T[] RemoveDuplicatesAndNulls<T>(T[] array) where T : Object
    {
        // Building the set merges repeated objects.
        HashSet<T> hashset = new HashSet<T>(array);
        // Unity Object's bool conversion is false for both null and destroyed objects, so both are
        // removed.
        hashset.RemoveWhere(o => !o);
        T[] noDupes = new T[hashset.Count];
        // The result follows set enumeration order, not the order of the input array.
        hashset.CopyTo(noDupes);
        return noDupes;
    }

    #endregion
}

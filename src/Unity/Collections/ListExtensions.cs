using System;
using System.Collections.Generic;

namespace Unity.Collections {
    public static class ListExtensions {
        /// <summary>
        ///   <para>Removes the specified item from the List{T}. Does not preserve order.</para>
        /// </summary>
        /// <param name="list"></param>
        /// <param name="value"></param>
        /// <returns>
        ///   <para>True if the item was found and successfully removed.</para>
        /// </returns>
        public static bool RemoveSwapBack<T>(this List<T> list, T value)
        {
            // Finds the first match by equality; later duplicates stay.
            var index = list.IndexOf(value);
            if (index < 0)
                return false;
            // O(1) removal: the last element fills the hole, so order changes.
            RemoveAtSwapBack<T>(list, index);
            return true;
        }

        /// <summary>
        ///   <para>Removes the first item from the List{T} that fulfills the specified predicate. Does not preserve order.</para>
        /// </summary>
        /// <param name="list"></param>
        /// <param name="matcher"></param>
        /// <returns>
        ///   <para>True if a matching item was found and successfully removed.</para>
        /// </returns>
        public static bool RemoveSwapBack<T>(this List<T> list, Predicate<T> matcher)
        {
            var index = list.FindIndex(matcher);
            if (index < 0)
                return false;
            RemoveAtSwapBack<T>(list, index);
            return true;
        }

        /// <summary>
        ///   <para>Removes an item from the List{T} at position <c>index</c>. Does not preserve order.</para>
        /// </summary>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns>
        ///   <para>void</para>
        /// </returns>
        public static void RemoveAtSwapBack<T>(this List<T> list, int index)
        {
            // On an empty list this is -1 and the indexer throws; index must be in range.
            var backIndex = list.Count - 1;
            // When index is the last slot this copies the element onto itself before the removal.
            list[index] = list[backIndex];
            list.RemoveAt(backIndex);
        }
    }
}

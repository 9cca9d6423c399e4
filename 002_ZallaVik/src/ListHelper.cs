/*
 * Extension that removes the item at an index and returns it, throwing IndexOutOfRangeException
 * when the index is past the last item.
 */
using System;
using System.Collections.Generic;

internal static class ListHelper
{
    public static T RemoveAndReturn<T>(this IList<T> list, int index)
    {
        if (index > list.Count - 1) throw new IndexOutOfRangeException();
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }
}

using System.Collections.Generic;

public static class ListExtra
{
    /// <summary>
    /// Shrinking removes items from the end. Growing appends c, so for reference types every new
    /// slot holds the same instance.
    /// </summary>
    public static void Resize<T>(this List<T> list, int sz, T c)
    {
        int cur = list.Count;
        if (sz < cur)
            list.RemoveRange(sz, cur - sz);
        else if (sz > cur)
        {
            if (sz > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
                list.Capacity = sz;
            int nAdd = sz - cur;
            for (int i = 0; i < nAdd; i++)
                list.Add(c);
        }
    }
    public static void Resize<T>(this List<T> list, int sz)
    {
        // New slots get default(T), e.g. 0 or null.
        Resize(list, sz, default(T));
    }
}

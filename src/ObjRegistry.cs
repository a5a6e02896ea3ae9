using System.Collections.Generic;

/// <summary>
/// A plain registry of shared objects (managers and controllers) that others look up by type.
/// The first object registered for a type is the one GetObj returns.
/// </summary>
public static class ObjRegistry
{
    private static readonly List<object> objs = new List<object>();

    /// <summary>
    /// Adds the object once; registering it again, or registering null, does nothing.
    /// </summary>
    public static void RegisterObj(object obj)
    {
        if (obj == null || IndexOf(obj) >= 0)
        {
            return;
        }
        objs.Add(obj);
    }

    public static void UnregisterObj(object obj)
    {
        int index = IndexOf(obj);
        if (index >= 0)
        {
            objs.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the first registered object that is a T, or null when there is none.
    /// </summary>
    public static T GetObj<T>() where T : class
    {
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i] is T)
            {
                return (T)objs[i];
            }
        }
        return null;
    }

    private static int IndexOf(object obj)
    {
        for (int i = 0; i < objs.Count; i++)
        {
            if (ReferenceEquals(objs[i], obj))
            {
                return i;
            }
        }
        return -1;
    }
}

/*
 * Keeps returned AbstractPoolObjects in one stack per concrete type. A get pops the most recently
 * returned instance or builds a new one, then calls POInit; a put calls POReset before pushing, so
 * a pooled object waits in its reset state.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Pools of AbstractPoolObjects, one per type. A get reuses a returned instance or makes one.
/// </summary>
public static class AlbenorObjectPoolManager
{
    private static Dictionary<Type, Stack<AbstractPoolObject>> _pools = new Dictionary<Type, Stack<AbstractPoolObject>>();

    public static T GetFromPool<T>() where T : AbstractPoolObject
    {
        return (T)GetFromPool(typeof(T));
    }

    public static AbstractPoolObject GetFromPool(Type type)
    {
        Stack<AbstractPoolObject> pool;
        AbstractPoolObject obj;
        if (_pools.TryGetValue(type, out pool) && pool.Count > 0)
        {
            obj = pool.Pop();
        }
        else
        {
            // The true flag lets a non-public parameterless constructor be used; a type without
            // any parameterless constructor throws here.
            obj = (AbstractPoolObject)Activator.CreateInstance(type, true);
        }
        obj.POInit();
        return obj;
    }

    public static void PutToPool(AbstractPoolObject obj)
    {
        Stack<AbstractPoolObject> pool;
        // Keyed by the runtime type, so a returned subclass goes to its own stack and a get for
        // its base type never receives it.
        if (!_pools.TryGetValue(obj.GetType(), out pool))
        {
            pool = new Stack<AbstractPoolObject>();
            _pools.Add(obj.GetType(), pool);
        }
        obj.POReset();
        pool.Push(obj);
    }
}

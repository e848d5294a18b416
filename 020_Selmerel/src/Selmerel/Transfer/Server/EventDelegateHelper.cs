/*
 * Detaches handlers from an object's events. For each instance event of its runtime type, it finds
 * an instance field with the same name and sets that field to null. The resulting field lists are
 * cached per type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Selmerel.Transfer.Server;

public static class EventDelegateHelper
{
    private static readonly ConcurrentDictionary<Type, FieldInfo[]> _cache = new();
    
    public static void ClearAllHandlers(object target)
    {
        var type = target.GetType();

        foreach (var field in _cache.GetOrAdd(type, type => type
            .GetEvents(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Select(ev => type.GetField(ev.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => f != null)
            .ToArray()))
        {
            field.SetValue(target, null);
        }
    }
}

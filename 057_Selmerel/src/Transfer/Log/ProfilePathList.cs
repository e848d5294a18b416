/*
 * Keeps a node for each element path under each object path and routes every data object's
 * elements to those nodes. Paths are cached by parent path and element, so the same ObjectPath
 * instance is reused across records. Only nodes that are FieldStats, as FieldStatList creates
 * them, collect statistics.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

public class ProfilePathList :
  ProfileListBase<MetaElement>
 {
   private readonly ObjectPathCache PathCached = new ObjectPathCache();

   protected override void UpdateNode(ObjectPath path, IDataObject obj)
   {
     foreach (IMetaElement element in obj.Meta.Elements)
       Update(path, obj, element);
   }

   private void Update(ObjectPath path, IDataObject obj, IMetaElement element)
   {
     var element_path = PathCached.Get(path, element);
     var node = Get(element_path);
     var field_node = node as FieldStats;
     // The MetaElement nodes this class creates itself aren't FieldStats, so they are looked up
     // but never updated.
     field_node?.UpdateFieldStats(obj);
   }

   protected override MetaElement CreateNew(ObjectPath path) => new MetaElement(path.ToString(), path.DataType);
 }

/// <summary>
/// Each instance serves a single parent path, chosen by ObjectPathCache, so it can key on the
/// element alone.
/// </summary>
class ElementCache : System.Collections.Concurrent.ConcurrentDictionary<IMetaElement, ObjectPath>
 {
   private readonly object _Locker = new object();

   public ObjectPath Get(ObjectPath parentPath, IMetaElement element)
   {
     ObjectPath result = null;

     // Double-checked lookup: the lock-free read serves hits, and the re-check under the lock
     // ensures only one path is created per element.
     if (TryGetValue(element, out result))
       return result;

     lock (_Locker)
     {
       if (TryGetValue(element, out result))
         return result;

       result = new ObjectPath(parentPath, element.Name);
       TryAdd(element, result);
       return result;
     }
   }
 }

class ObjectPathCache : System.Collections.Concurrent.ConcurrentDictionary<ObjectPath, ElementCache>
 {
   private readonly object _Locker = new object();

   public ObjectPath Get(ObjectPath parentPath, IMetaElement element)
   {
     ElementCache entry;

     if (TryGetValue(parentPath, out entry))
       return entry.Get(parentPath, element);

     lock (_Locker)
     {
       if (TryGetValue(parentPath, out entry))
         return entry.Get(parentPath, element);

       entry = new ElementCache();

       TryAdd(parentPath, entry);

       return entry.Get(parentPath, element);
     }
   }
 }

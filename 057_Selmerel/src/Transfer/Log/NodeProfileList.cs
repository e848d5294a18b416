/*
 * Keeps one NodeProfile per object path, named by the path string, and feeds each data object into
 * that node's counts.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

public class NodeProfileList : ProfileListBase<NodeProfile>
 {
   protected override void UpdateNode(ObjectPath path, IDataObject obj)
   {
     var node = Get(path);
     node.Update(obj);
   }

   protected override NodeProfile CreateNew(ObjectPath path) => new NodeProfile(path.ToString());
 }

/*
 * List of the field maps for one entity map, with lookup by exact Source text and verification
 * that hands each map to its own Verify.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class DataModelFieldMapList : NamedObjectList<DataModelFieldMap>
    {
        public List<DataModelFieldMap> GetMapsforSource(string source)
        {
            return this.Where(o => o.Source == source).ToList();
        }

        public virtual void Verify(DataModel2DocumentVerifier verifier, NetInterpreter interpreter)
        {
            foreach (var item in this)
            {
                item.Verify(verifier, interpreter);
            }
        }
    }
}

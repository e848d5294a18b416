/*
 * Keeps CRUD endpoint infos keyed by their Id, and adds or removes one according to a flag.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class CrudEndpointsDictionary : Dictionary<Guid, DbEndpointCrudInfo>
    {
        public void ConditionalInsert(DbEndpointCrudInfo info, bool value)
        {
            if (value)
            {
                // TryAdd leaves an existing entry in place when the Id is already present.
                TryAdd(info.Id, info);
                return;
            }

            Remove(info.Id);
        }
    }
}

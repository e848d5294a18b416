/*
 * Looks up view infos by name or by action id, and returns null or skips an entry that is absent
 * instead of throwing.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selmerel.Transfer
{
    public class ActionViewInfoList : NamedObjectList<ActionViewInfo>
    {
        internal ActionViewInfo[] GetViewInfos(IEnumerable<string> names)
        {
            // Unknown names are dropped, and the result keeps the input order, so a repeated name
            // appears twice.
            return names.Where(name => Contains(name)).Select(name => this[name]).ToArray();
        }

        internal ActionViewInfo GetViewInfo(string name)
        {
            if (!TryGet(name, out var infos))
                return null;

            return infos;
        }

        internal ActionViewInfo GetViewInfoByActionId(Guid actionId)
        {
            return this.FirstOrDefault(x => x.ActionId == actionId);
        }
    }
}

/*
 * One page of MyOwnedGroups rows in Data, with a separate Count value.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class MyOwnedGroupsResponseDTO
{   
    [PersistableColumn]
    public long Count { get; set; }

    [PersistableColumn]
    public List<MyOwnedGroups> Data { get; set; }
}

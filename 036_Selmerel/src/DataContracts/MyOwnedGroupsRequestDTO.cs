/*
 * Paging and search input: Skip and Take select a window of rows, SearchedText holds a search
 * term, and MyGroups is a boolean switch.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class MyOwnedGroupsRequestDTO
{
    [PersistableColumn]
    public long Skip { get; set; }

    [PersistableColumn]
    public long Take { get; set; }

    [PersistableColumn]
    public string SearchedText { get; set; }

    [PersistableColumn]
    public bool MyGroups { get; set; }
}

/*
 * Row shape for MyOwnedGroupsWithOwners: a group id and name, with its owners held as one string.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "MyOwnedGroupsWithOwners")]
public class MyOwnedGroupsWithOwners
{
    [PersistableColumn]
    public long Id { get; set; } 
    [PersistableColumn]
    public string Name { get; set; } 
    [PersistableColumn]
    public string Owners { get; set; } 
}

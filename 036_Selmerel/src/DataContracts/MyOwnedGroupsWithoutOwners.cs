/*
 * Row shape for MyOwnedGroupsWithoutOwners, carrying the MyOwnedGroups columns except Owners.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "MyOwnedGroupsWithoutOwners")]
public class MyOwnedGroupsWithoutOwners
{
    [PersistableColumn]
    public long Id { get; set; } 
    
    [PersistableColumn]
    public string Name { get; set; } 
    
    /// <summary>
    /// These counts are non-nullable here, unlike the same counts in MyOwnedGroups; an unset value
    /// stays 0.
    /// </summary>
    [PersistableColumn]
    public long NoOfPermissions { get; set; } 
    
    [PersistableColumn]
    public long NoOfUsers { get; set; } 
    
    [PersistableColumn]
    public string Type { get; set; } 
    
    [PersistableColumn]
    public string Description { get; set; } 
    [PersistableColumn]
    public string CreatedBy { get; set; } 
}

/*
 * Row shape for the MyOwnedGroups table or view; it is marked Serializable and maps every property
 * to a column.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[Serializable]
[PersistableTable(TableName = "MyOwnedGroups")]
public class MyOwnedGroups
{
    [PersistableColumn]
    public long Id { get; set; } 
    [PersistableColumn]
    public string Name { get; set; } 
    /// <summary>
    /// Both counts are nullable, so a row may report no value rather than zero.
    /// </summary>
    [PersistableColumn]
    public long? NoOfPermissions { get; set; } 
    [PersistableColumn]
    public long? NoOfUsers { get; set; } 
    [PersistableColumn]
    public string Owners { get; set; } 
    [PersistableColumn]
    public string Type { get; set; } 
    [PersistableColumn]
    public string Description { get; set; } 
    [PersistableColumn]
    public string CreatedBy { get; set; } 
}

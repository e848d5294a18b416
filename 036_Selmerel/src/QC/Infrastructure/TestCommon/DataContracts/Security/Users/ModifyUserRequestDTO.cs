/*
 * Holds the fields of a user modification request; PersistableColumn attributes mark which
 * properties map to columns and flag their roles, such as key, audit and XML.
 */
using System;
using Selmerel.Core;

namespace Selmerel.QC.Infrastructure.TestCommon.DataContracts.Security.Users;

public class ModifyUserRequestDTO
{
    /// <summary>
    /// Flagged as both primary key and system generated, so the attribute marks this value as
    /// produced by the store rather than by callers.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long RoleUserId { get; set; }

    /// <summary>
    /// Name is the only property flagged NotNull.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Name { get; set; }

    [PersistableColumn]
    public string Description { get; set; }

    [PersistableColumn]
    public string FirstName { get; set; }

    [PersistableColumn]
    public string MiddleName { get; set; }

    [PersistableColumn]
    public string LastName { get; set; }

    [PersistableColumn]
    public string RoleUserName { get; set; }

    [PersistableColumn]
    public string EmailAddress { get; set; }

    [PersistableColumn]
    public string NormalizedEmailAddress { get; set; }

    [PersistableColumn]
    public string PasswordHash { get; set; }

    [PersistableColumn]
    public bool EmailConfirmed { get; set; }

    [PersistableColumn]
    public bool IsLockedOut { get; set; }

    [PersistableColumn]
    public string XmlData { get; set; }

    [PersistableColumn]
    public string SecurityStamp { get; set; }

    /// <summary>
    /// The four audit properties carry their own flags (CreatedBy, UpdatedBy, CreateDtTm,
    /// UpdateDtTm) instead of plain column mapping.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
    public string CreatedBy { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
    public string UpdatedBy { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public virtual DateTime UpdateDtTm { get; set; }

    /// <summary>
    /// Status and IsActive have no PersistableColumn attribute, unlike every other property here.
    /// </summary>
    public string Status { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public ErrorInfo ErrorInfo { get; set; }

    public bool IsActive { get; set; }
}

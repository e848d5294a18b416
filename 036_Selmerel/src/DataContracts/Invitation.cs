/*
 * Persisted row in the Invitation table, recording an invitation's email, token, roles, status,
 * creation time, optional expiry and target organization.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "Invitation")]
public class Invitation
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Email { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    public Guid Token { get; set; }

    /// <summary>
    /// Stored as XML because an array of roles does not fit a single plain column.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public string[] Roles { get; set; }

    public InvitationRequestStatus Status { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// Nullable, so an invitation may carry no expiry value.
    /// </summary>
    public DateTime? ExpiresAt { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    public Guid OrganizationId { get; set; }
}

/*
 * Persisted subscription row keyed by a Guid, with status, billing date and interval, an external
 * id and an optional organization link.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("Subscription")]
public class Subscription
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.Guid)]
    public Guid SubscriptionId { get; set; }

    public string Status { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// CreateDtTm and UpdateDtTm carry flags that mark them as creation and update timestamps;
    /// UpdateDtTm is virtual, so subclasses can override it.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    public DateTime NextBillingDate { get; set; }

    public string ExternalSubscriptionId { get; set; }

    public string SubscriptionType { get; set; }

    public string BillingInterval { get; set; }


    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public virtual DateTime UpdateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    public Guid? OrganizationId { get; set; }
}

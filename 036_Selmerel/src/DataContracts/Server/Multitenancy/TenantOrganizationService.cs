/*
 * Record for a tenant organization's service: its connection, database and license settings, the
 * current worker server, status, error details, audit fields and last heartbeat. Attributes mark
 * Id as the primary key and the complex settings and ErrorInfo as XML columns. They also mark
 * OrganizationId as a GUID, tag the audit fields, and make Name the one NotNull column.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts.Server.Multitenancy
{
    public class TenantOrganizationService
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public long Id { get; set; }

        public string Description { get; set; }

        public long CurrentWorkerServerId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ServerConnectProperties ServerConnectProperties { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public DatabaseInfo ServerDbInfo { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public License License { get; set; }

        /// <summary>
        /// Nullable, so a service may have no organization id.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
        public Guid? OrganizationId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        /// <summary>
        /// Only this property is virtual, so a subclass can override the update time.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public virtual DateTime UpdateDtTm { get; set; }

        public string Status { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ErrorInfo ErrorInfo { get; set; }

        public bool IsActive { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; }

        public string OrganizationName { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// Null until a heartbeat time is set.
        /// </summary>
        public DateTime? LastHeartBeat { get; set; }
    }
}

/*
 * Persistable client activation row: the ClientActivationId key is flagged system generated, next
 * to the organization, machine name and active state.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
    [PersistableTable]
    public class ClientActivation : LicenseOperation
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long ClientActivationId { get; set; }
        public long OrganizationId { get; set; }
        public string MachineName { get; set; }
        public bool Active { get; set; }
    }
}

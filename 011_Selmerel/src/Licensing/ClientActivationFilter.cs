/*
 * Equality filter over the ClientActivation table by id, serial number, machine name and
 * organization. The id and organization are non-nullable longs, so they hold 0 rather than null
 * when left unset.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
    [PersistableTable("ClientActivation")]
    public class ClientActivationFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long ClientActivationId { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string SerialNumber { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string MachineName { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long OrganizationId { get; set; }
    }
}

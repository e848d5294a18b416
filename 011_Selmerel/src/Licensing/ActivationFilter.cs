/*
 * Equality filter over the Activation table by serial number, machine name and AllowNewMachine.
 * AllowNewMachine is nullable here, unlike the plain bool on Activation.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
    [PersistableTable("Activation")]
    public class ActivationFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string SerialNumber { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string MachineName { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public bool? AllowNewMachine { get; set; }
    }
 }

/*
 * Persistable record of one license activation on one machine, keyed by serial number together
 * with machine name. New instances default to active, stamped with the local time, and with
 * AllowNewMachine off.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Licensing
{
    [PersistableTable]
    public class Activation : LicenseOperation
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public override string SerialNumber
        {
            get => base.SerialNumber;
            set => base.SerialNumber = value;
        }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public string MachineName { get; set; }

        public DateTime DateActivated { get; set; } = DateTime.Now;
        public bool Active { get; set; } = true;

        public Activation() { }

        public Activation(LicenseContext context) : base(context)
        {
            // The null-conditional leaves MachineName null when no context is passed, instead of
            // throwing.
            this.MachineName = context?.MachineName;
        }

        public string MachineProfileHash { get; set; }

        public bool AllowNewMachine { get; set; } = false;

    }
}

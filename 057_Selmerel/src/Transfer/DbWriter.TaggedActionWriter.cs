/*
 * A database writer whose per-field write ports come from a caller-supplied array. The same array
 * feeds both the write strategy built by the factory and the writeable-field flags. Fields that
 * have a default value also get the Insert port.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class DbWriterTaggedAction : DbWriter
    {
        private WritePorts[] MappedElements { get; }

        public DbWriterTaggedAction(DbLayout layout, WritePorts[] mappedElements, IFlowRuntimeContext context)
            : base(layout, context, connection: (System.Data.IDbConnection)null)
        {
            MappedElements = mappedElements;
        }

        public DbWriterTaggedAction(DbLayout layout, WritePorts[] mappedElements, IFlowRuntimeContext context, SharedConnection sharedConnection)
            : base(layout, context, sharedConnection)
        {
            MappedElements = mappedElements;
        }

        public override IDbWriteStrategy BuildDbWriteStrategy()
        {
            return DbWriteStrategyFactory.Create(this, Layout as DbLayout, MappedElements);
        }
        
        protected override void SetWriteableFields()
        {
            WriteableFields = MappedElements;

            // The array needs at least Layout.Fields.Count entries; e.g. field 2 mapped as Update
            // with a default value ends up as Update | Insert.
            for (int i = 0; i < Layout.Fields.Count; i++)
            {
                if (Layout.Fields[i].DefaultValue != null)
                {
                    WriteableFields[i] |= WritePorts.Insert;
                }
            }
        }
    }
}

/*
 * Layout for vector-database records: it reports RecordType.VectorDb and creates
 * VectorDbLayoutField fields and new layouts of its own type.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    public class VectorDbLayout : BaseLayout, ISourceLayout, IDestinationLayout
    {
        public override RecordType RecordType => RecordType.VectorDb;

        public override BaseField CreateField()
        {
            return new VectorDbLayoutField();
        }

        public override BaseLayout CreateLayout()
        {
            return new VectorDbLayout();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// The acks read from the bridge in one pass, in the order received.
    /// </summary>
    public class AckDataList : List<AckData>
    {
        /// <summary>
        /// The time the bridge spent collecting this pass, in ms: the span between the earliest
        /// and the latest ack timestamp; -1 when the pass holds no ack.
        /// </summary>
        public int GetBridgeObserverTime()
        {
            var stamps = this.Where(x => !x.IsEmpty).Select(x => x.timestamp).ToList();
            if (stamps.Count == 0)
                return -1;

            return (int)Math.Min(int.MaxValue, stamps.Max() - stamps.Min());
        }
    }
}

using System.Collections.Generic;

namespace JaldaLin
{
    /// <summary>
    /// The acks read from the bridge in one pass, in the order received.
    /// </summary>
    public class AckDataList : List<AckData>
    {
    }
}

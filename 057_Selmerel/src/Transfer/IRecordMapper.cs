using System.Collections;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Tree mapper that also records which destination fields receive a value.
    /// </summary>
    public interface IRecordMapper : ITreeMapper
    {
        /// <summary>
        /// Indicates if the destination offset in BitArray
        /// is mapped or not. 
        /// 
        /// The BitArray offsets are mapped as BFS.
        /// </summary>
        BitArray DestinationFieldsMapped { get; set; }
    }
}

using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Message is output of ISA, GS, ST until SE, GE, IEA
    /// </summary>
    public class EdiMessageObject : RecordObject
    {
        /// <summary>
        /// Lines that could not be placed in the message structure are collected here.
        /// </summary>
        public List<DelimitedLine> InvalidSegments = new List<DelimitedLine>();

        public EdiMessageObject(EdiMessage message)
            : base(message)
        {
        }
    }
}

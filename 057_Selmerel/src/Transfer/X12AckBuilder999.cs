using Selmerel.Edi;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds the 999 acknowledgement; it is the same as the 997 except for the segment names it
    /// looks up.
    /// </summary>
    internal class X12AckBuilder999 : X12AckBuilderBase
    {
        public X12AckBuilder999(EdiAckBuilderOptions ackOptions, string outputFilePath)
            :base(ackOptions: ackOptions, outputFilePath:outputFilePath) { }

        public override string AckTransactionCode => "999";

        /// <summary>
        /// A missing IK segment definition makes these lookups throw instead of falling back to the
        /// AK names.
        /// </summary>
        protected override void SetupSegmentMetas(Dictionary<string, EdiSegmentRef> dict)
        {
            Ak1Meta = dict["AK1"];
            Ak2Meta = dict["AK2"];
            AkIk3Meta = dict["IK3"];  // The only difference between 997 and 999 is that the AK3, AK4, AK5 have their names changed
            AkIk4Meta = dict["IK4"];  // while the fields thmselves are still the same.
            AkIk5Meta = dict["IK5"];
            Ak9Meta = dict["AK9"];
        }
    }
}

/*
 * Acknowledgement builder for X12 997: it reports 997 as its code and binds the base builder's
 * segment slots to AK1, AK2, AK3, AK4, AK5 and AK9.
 */
using Selmerel.Edi;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    internal class X12AckBuilder997 : X12AckBuilderBase
    {
        public X12AckBuilder997(EdiAckBuilderOptions options, string outputFilePath)
                : base(options, outputFilePath) { }

        public override string AckTransactionCode => "997";

        /// <summary>
        /// Every one of the six keys must be present; a missing key throws KeyNotFoundException.
        /// </summary>
        protected override void SetupSegmentMetas(Dictionary<string, EdiSegmentRef> dict)
        {
            Ak1Meta = dict["AK1"];
            Ak2Meta = dict["AK2"];
            AkIk3Meta = dict["AK3"];
            AkIk4Meta = dict["AK4"];
            AkIk5Meta = dict["AK5"];
            Ak9Meta = dict["AK9"];
        }
    }
}

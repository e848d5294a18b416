/*
 * Builds an acknowledgement from an input file to an output file, given EDI options, a runtime
 * context and an unhandled-error callback.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IAckBuilder
    {
        void Build(EdiAckBuilderOptions options, string inputFile, string outputFile, IFlowRuntimeContext context, Action<UnhandledErrorEventArgs> func);
    }
}

/*
 * Base for API flow commands: puts them in the "ApiFlow" category and ties them to
 * RDataflowDocument.
 */
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    public abstract class RDataflowCommandBase : DocumentSpecificCommandBase
    {
        public RDataflowCommandBase()
        {
            Category = "ApiFlow";
        }

        protected override Type FlowDocumentType => typeof(RDataflowDocument);
    }
}

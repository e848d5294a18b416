/*
 * Base for subflow commands: puts them in the "Dataflow" category and ties them to
 * SubDataflowDocument.
 */
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    public abstract class SubDataflowCommandBase : DocumentSpecificCommandBase
    {
        public SubDataflowCommandBase()
        {
            Category = "Dataflow";
        }

        protected override Type FlowDocumentType => typeof(SubDataflowDocument);
    }
}

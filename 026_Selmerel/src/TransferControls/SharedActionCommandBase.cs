/*
 * Base for shared-action commands: the constructor sets the "SharedAction" category, and
 * FlowDocumentType ties derived commands to the SharedAction document type.
 */
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base class for flow-document-based flow commands.
    /// </summary>
    public abstract class SharedActionCommandBase : DocumentSpecificCommandBase
    {
        public SharedActionCommandBase()
        {
            Category = "SharedAction";
        }

        protected override Type FlowDocumentType => typeof(SharedAction);
    }
}

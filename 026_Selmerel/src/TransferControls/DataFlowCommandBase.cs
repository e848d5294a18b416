/*
 * Base for dataflow commands. It binds them to DataflowDocument, puts them in the Dataflow
 * category, and enables them only when the base allows it and the diagram view is a
 * DiagramViewFlowBaseWpf.
 */
using System;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControlsWPF;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataTransfer = Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public abstract class DataflowCommandBase : DocumentSpecificCommandBase
    {
        /// <summary>
        /// Type of document this command works with
        /// </summary>
        protected override Type FlowDocumentType
        {
            get { return typeof(DataflowDocument); }
        }

        public DataflowCommandBase()
        {
            Category = "Dataflow";
        }

        public DiagramViewFlowBaseWpf DataflowView
        {
            // Null when the view is some other type, which is the case Enabled checks for.
            get { return DiagramView as DiagramViewFlowBaseWpf; }
        }

        protected Transfer.FlowDocument FlowDocument
        {
            get
            {
                // This is a hard cast, so it throws if the view is not a DiagramViewFlowBaseWpf;
                // use it only where Enabled has held.
                return ((DiagramViewFlowBaseWpf)DiagramView).DiagramDocument
                    .FlowDocument;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled && DataflowView != null;
            }
        }
    }
}

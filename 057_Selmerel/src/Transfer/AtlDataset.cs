using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The debugger shows only the dataset name.
    /// </summary>
    [DebuggerDisplay("{Name}")]
    public class AtlDataset : INamed
    {
        /// <summary>
        /// SourceAction is fixed here and cannot change later, while Name and LastAction stay
        /// writable so later steps can update them. TextRange is not set here and keeps its default
        /// until assigned.
        /// </summary>
        public AtlDataset(string name, FlowDocumentItemAction lastAction, FlowDocumentItemAction sourceAction)
        {
            this.Name = name;
            this.LastAction = lastAction;
            this.SourceAction = sourceAction;
        }

        /// <summary>
        /// The dataset name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The last flow document item action in the flow chain that modifies this dataset.
        /// </summary>
        public FlowDocumentItemAction LastAction;

        /// <summary>
        /// The first action in the flow chain that starts a dataset.
        /// </summary>
        public FlowDocumentItemAction SourceAction { get; }

        /// <summary>
        /// Text range of the dataset in the code
        /// </summary>
        public EditorTextRange TextRange;
    }
}

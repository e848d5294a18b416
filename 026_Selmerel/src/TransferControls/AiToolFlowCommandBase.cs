/*
 * Base for AI tool flow commands: it ties them to AiToolFlowDocument as their document type and
 * puts them in the AiToolFlow category.
 */
using System;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.TransferControls
{
    public abstract class AiToolFlowCommandBase : DocumentSpecificCommandBase
    {

        /// <summary>
        /// Type of document this command works with
        /// </summary>
        protected override Type FlowDocumentType
        {
            get { return typeof(AiToolFlowDocument); }
        }

        public AiToolFlowCommandBase()
        {
            Category = "AiToolFlow";
        }
    }
}

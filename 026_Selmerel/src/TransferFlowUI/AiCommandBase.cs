/*
 * Base for AI flow commands. It sets their category and ties them to AiFlowDocument.
 */
using System;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI;

public class AiCommandBase : DocumentSpecificCommandBase
{
    protected override Type FlowDocumentType => typeof(AiFlowDocument);

    public AiCommandBase()
    {
        Category = "AI";
    }
}

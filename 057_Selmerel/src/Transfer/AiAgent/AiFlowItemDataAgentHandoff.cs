using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.AiAgent
{
    /* Action representing AI Flow: Agent Handoff action */
    [FlowTemplateName("AiAgentHandoff")]
    public class AiFlowItemDataAgentHandoff : AiFlowItemData, IHasSharedResourcePaths
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

        /* Path of Agent file to be loaded */
        public SharedResourceFilePath AgentFilePath { get; set; } = new SharedResourceFilePath();

        /* Appending file path to SharedResourcePaths for moving/copying/deleting */
        public override IEnumerable<SharedResourceFilePath> SharedResourcePaths =>
            base.SharedResourcePaths.Concat([AgentFilePath]);
    }
}

/*
 * Defines a flow document that holds a single reusable action, together with its persister. It
 * reports every template type as allowed, but the designer rejects AiFlow, and the document does
 * not allow creating maps. ItemData exposes the first action's item data, or null when the
 * document is empty. Preview needs outbound metadata and is refused for Event and WorkflowAction
 * actions. AddAction keeps at most one action and converts a shared action with ChangeToLocal
 * before adding it.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    [PersistChildren(true)]
    public class SharedAction : DataflowDocument
    {
        protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes
            => FlowActionTemplateTypeExtension.AllTypes();
        
        public override bool AllowsSharedActions => true;

        public IFlowItemData ItemData => Actions.Count > 0 ? Actions[0].ItemData : null;

        public override bool CanCreateMaps => false;

        internal override string ClipboardFormat => "Selmerel.Dataflow";

        internal override string MetaName => "SharedAction";

        public override bool IsSingletonModeSwitchingAllowed => false;

        public override bool IsSubflowInputChangeAllowed => false;

        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            if (template.TemplateType == FlowActionTemplateType.AiFlow)
            {
                return false;
            }
            
            return true;
        }
        
        public override bool SupportsPreview(FlowDocumentItemAction action) =>
            action.OutboundMeta != null &&
            action.TemplateType != FlowActionTemplateType.Event &&
            action.TemplateType != FlowActionTemplateType.WorkflowAction;

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
            => new SharedActionPersister(repository);

        /// <summary>
        /// Once one action is present, further calls return silently without adding anything, so
        /// this method never lets the document hold a second action.
        /// </summary>
        public override void AddAction(FlowDocumentItemAction action, bool checkIfAllowed = true)
        {
            if(Actions.Count > 0)
                return;

            if (action.IsSharedItem)
                action.ChangeToLocal();
            
            base.AddAction(action, checkIfAllowed);
        }
    }

    [Log(false)]
    public class SharedActionPersister : FlowPersister<SharedAction>
    {
        /// <summary>
        /// Registers the persister under the name SharedAction and copies isRuntime to IsRuntime.
        /// </summary>
        public SharedActionPersister(IProjectContext repository = null,
            bool isRuntime = false,
            IServerComponentHost host = null)
            : base(host, "SharedAction", "SharedAction", repository)
        {
            IsRuntime = isRuntime;
        }
    }
}

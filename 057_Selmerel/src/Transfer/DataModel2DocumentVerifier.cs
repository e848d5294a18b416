/*
 * Checks a data-model document in three steps. Verify has the document check itself against this
 * verifier, then runs the inherited flow checks, then VerifyActions. GetVerifiableActions picks
 * the actions to check, limited by the view named in View.
 */
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class DataModel2DocumentVerifier : FlowDocumentVerifier
    {
        public readonly DataModelDocument DataModel;
        public DataModelVerifictionMode VerificationMode { get; set; }
        public string View = "Main";

        public DataModel2DocumentVerifier(FlowDocumentContext context) : base(context)
        {
            // A document that is not a DataModelDocument makes this cast throw
            // InvalidCastException.
            DataModel = (DataModelDocument)context.Document;
        }

        public DataModel2DocumentVerifier(DataModelDocument document) : base(new FlowDocumentContext(document, "Verifier"))
        {
            DataModel = document;
        }

        public override void Verify(string actionName = null)
        {
            DataModel.Verify(this);
            base.Verify(actionName);
            VerifyActions();
        }

        protected override IEnumerable<FlowDocumentItemAction> GetVerifiableActions(bool flowActionsOnly)
        {
            foreach (var action in DataModel.Actions.Where(action =>
            {
                // The view is looked up again for each action; if no view named View exists, every
                // action passes this filter.
                var dataModelView = DataModel.GetView(View);

                if (dataModelView == null)
                {
                    return true;
                }

                var isReadAction = dataModelView.ActionNames.Contains(action.Name);
                return isReadAction;
            }))
            {
                // Single and set transformation templates are never yielded, whatever the other
                // flags are.
                if (action.TemplateType != FlowActionTemplateType.SingleTransformation && action.TemplateType != FlowActionTemplateType.SetTransformation)
                {
                    // Context-parameter or singleton actions are skipped only when flowActionsOnly
                    // is true, so with false such an action is still yielded. Single-processor
                    // actions are skipped in both cases.
                    if (!flowActionsOnly || !action.IsContextParameterOrSingleton)
                        if (!action.IsSingleProcessor)
                            yield return action;
                }
            }
        }
    }
}

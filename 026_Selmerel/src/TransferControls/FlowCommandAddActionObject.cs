/*
 * Adds a new action from a named template at a given point of the flow diagram. CreateNewAction
 * names the action with the document's next task name and sizes its bounds at that point. Perform
 * then adds the action to the document and refreshes the view.
 */
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

internal class FlowCommandAddActionObject : FlowCommandBase
{
    private readonly IFlowActionTemplate ActionTemplate;
    private readonly Point DocPoint;

    public FlowCommandAddActionObject(string actionTemplate, Point docPoint)
    {
        ActionTemplate = FlowTemplateLoader.Instance.Get(actionTemplate);
        Name = actionTemplate;
        Descriptor = new LocalizableCommand { MenuItemText = ActionTemplate.Description, TooltipText = ActionTemplate.Description };
        Description = ActionTemplate.Description;
        ToolbarImage = ActionTemplate.Image;
        DocPoint = docPoint;
    }

    public override bool PopupEnabled
    {
        get { return true; }
    }

    protected override void Perform()
    {
        FlowDocumentItemAction action = CreateNewAction();
        // A date dimension or time dimension table may appear at most once in a data model, so a
        // second action with the same template is refused with a message and nothing is added.
        if (action.ActionTemplate is DataModelTemplateTableDateDimension or DataModelTemplateTableTimeDimension && Document.Actions.Any(item => item.ActionTemplate == action.ActionTemplate))
        {
            InfoBoxWPF.Show(string.Format(Messages.NotmorethanoneallowedinaDataModel.Text, action.ActionTemplate.Description));
            return;
        }

        // A provider error while adding is shown to the user instead of being thrown; the view is
        // refreshed in either case.
        try
        {
            Document.AddAction(action, Name, true);
        }
        catch (DbProviderException e)
        {
            InfoBoxWPF.ShowError(e);
        }

        FlowView.Refresh();
    }

    protected virtual FlowDocumentItemAction CreateNewAction()
    {
        string actionName = Document.GetNextTaskName(ActionTemplate);
        var action = new FlowDocumentItemAction(ActionTemplate, actionName);
        action.NodeBounds = action.GetBoundsInfo(DocPoint.X, DocPoint.Y, ActionTemplate);
        return action;
    }
}

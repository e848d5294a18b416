/*
 * Base for commands that open a data view. Perform blocks a preview of a parameter action when the
 * document has more than one parameter action, and shows an error instead. Otherwise it calls the
 * subclass's PerformView. GetControl returns the control inside the DataPreview dockable window.
 */
using Selmerel;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.TransferControls;

public abstract class FlowCommandViewBase: FlowCommandBase
{
    protected abstract void PerformView();

    protected DataPreviewTabControlWPF GetControl()
    {
        // With no selected action this returns null, so callers must check the result before using
        // it.
        if (SelectedAction == null)
        {
            return null;
        }

        return (DataPreviewTabControlWPF) IdeManager.Instance.GetDockableWindowInnerControl("DataPreview");
    }

    protected override void Perform()
    {
        // Example: with two parameter actions, selecting one of them shows the error and stops.
        // With only one parameter action, or with another kind of action selected, PerformView
        // runs.
        if (Document.Actions.Count(item => item.ItemData is DataflowItemDataParameter) > 1)
        {
            if (SelectedAction?.ItemData is DataflowItemDataParameter)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.CannotPerformPreviewOnP0WhenDataflowContainsMultipleVariableObjects.Text.FormatWith(SelectedAction?.Name));

                return;
            }
        }

        PerformView();
    }
}

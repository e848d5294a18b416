/*
 * Builds a bridge for a multivalued dimension, in the same steps as the attribute bridge command.
 * It calls BuildMultivaluedDimensionBridge with the entity chosen in the base dialog, then runs
 * auto-layout. Any exception is shown to the user.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls;

internal class DataModel2CommandBridgeMultiValuedDimension : DataModel2CommandCreateBridge
{
	public DataModel2CommandBridgeMultiValuedDimension()
    {
        Descriptor = Localizable.Commands.DatamodelBridgeMultivaluedDimension;
    }

    /// <summary>
    ///  Implement logic for creating bridge table for selected multi-valued dimension
    /// </summary>
    protected override void Perform()
    {
        try
        {
            base.Perform();

			// If neither name is set, the dialog was not confirmed, so the method returns without
			// changing the model.
			if (string.IsNullOrEmpty(SelectedEntityName)
				&& string.IsNullOrEmpty(UnSelectedEntityName))
			{
				return;
			}

			DataModelView.BuildMultivaluedDimensionBridge(SelectedEntityName, UnSelectedEntityName, SelectedAction.Name);

			DataModelView.AutoLayout();

			// Placed after the build and the layout so that the merge of the top two undo
			// transactions covers this command's edits.
			DataModelView.DiagramDocument.FlowDocument.UndoManager.MergeTopTransactions(2);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}

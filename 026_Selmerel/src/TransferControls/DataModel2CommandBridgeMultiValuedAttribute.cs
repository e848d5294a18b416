/*
 * Builds a bridge table for a multivalued attribute. The base Perform asks the user to pick one of
 * the two related entities. The model view then builds the bridge from that choice and lays the
 * diagram out again. Any exception is shown to the user instead of being thrown.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls;

/// <summary>
/// Bridge Multivalued Attribute Command
/// </summary>
internal class DataModel2CommandBridgeMultiValuedAttribute : DataModel2CommandCreateBridge
{
	public DataModel2CommandBridgeMultiValuedAttribute()
    {
        Descriptor = Localizable.Commands.DatamodelBridgeMultivaluedAttribute;
    }

    /// <summary>
    /// Implements logic for creating bridge table for selected multivalued attribute
    /// </summary>
    protected override void Perform()
    {
        try
        {
            base.Perform();

			// Both names are set only when the chooser dialog in the base Perform is confirmed. If
			// neither is set, there is nothing to build.
			if (string.IsNullOrEmpty(SelectedEntityName)
				&& string.IsNullOrEmpty(UnSelectedEntityName))
			{
				return;
			}

			DataModelView.BuildMultivaluedAttributeBridge(SelectedEntityName, UnSelectedEntityName, SelectedAction.Name);

			DataModelView.AutoLayout();

			// Runs after both the build and the auto-layout, so that merging the two most recent
			// undo transactions spans this command's changes.
			DataModelView.DiagramDocument.FlowDocument.UndoManager.MergeTopTransactions(2);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}

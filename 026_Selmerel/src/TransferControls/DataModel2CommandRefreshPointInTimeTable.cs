using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///	Command wrapper to Recreate Point-In-Time tables for selected data model entity
/// </summary>
internal class DataModel2CommandRefreshPointInTimeTable : DataModel2CommandBase
{
	/// <summary>
	/// Initializes Recreate Point-In-Time tables command
	/// </summary>
	public DataModel2CommandRefreshPointInTimeTable()
	{
		Descriptor = Localizable.Commands.DatamodelRecreatePointInTimeTable;
		MenuImage = ToolbarImage =  IconManager.GetImage(Localizable.Images.Refresh16);
	}

	/// <summary>
	/// Calls <see cref="DiagramViewDataModel.RefreshPointInTimeEntity"/> to Recreate Point-In-Time tables for selected action
	/// </summary>
	protected override void Perform()
	{
		try
		{
			// The whole selected action is passed, not just its name as in creation; validation
			// happens inside the call.
			DiagramViewDataModel.RefreshPointInTimeEntity(SelectedAction);
		}
		catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
		{
			// Only argument and invalid-operation errors are shown to the user; any other
			// exception propagates.
			InfoBoxWPF.Show(ex.Message);
		}
	}
}

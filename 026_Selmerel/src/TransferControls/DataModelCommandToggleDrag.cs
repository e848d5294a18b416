namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable a particular link creation in a data model view.
	/// </summary>
	public abstract class DatamodelCommandToggleDrag : DataModel2CommandBase
	{
		protected DatamodelCommandToggleDrag()
		{
			IsCheckable = true;
			// Drag and link mode commands share this group name.
			CheckGroupName = "ToggleDrag";
		}
	}
}

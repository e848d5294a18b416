namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable a particular link creation in a data model view.
	/// </summary>
	public abstract class DataModel2CommandToggleDrag : DataModel2CommandBase
	{
		protected DataModel2CommandToggleDrag()
		{
			IsCheckable = true;
			CheckGroupName = "ToggleDrag";
		}

		/// <summary>
		/// True only when a view exists and its link mode is None.
		/// </summary>
		public override bool Checked => DataModelView?.LinkMode == LinkMode.None;
	}
}

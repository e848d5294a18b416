using Selmerel.Localization;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a data model view via dragging.
	/// </summary>
	public class DatamodelCommandEnableDragging : DatamodelCommandToggleDrag
	{
		/// <summary>
		/// Shares its descriptor and move-nodes icon with the DataModel2 dragging command, so both
		/// show the same menu entry.
		/// </summary>
		public DatamodelCommandEnableDragging()
		{
			Descriptor = Localizable.Commands.DataModelCommandEnableDragging;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.MoveNodes);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			NotYetImplemented();
		}
	}
}

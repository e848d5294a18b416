using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a data model view via dragging.
	/// </summary>
	public class DatamodelCommandEnableLinking : DatamodelCommandToggleDrag
	{
		public DatamodelCommandEnableLinking()
		{
			Descriptor = Localizable.Commands.DataModelCommandEnableLinking;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DataModelNonIdentifyingRelationship);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			// Only the default link mode is changed here; the view's current LinkMode is left as
			// it is.
			DataModelView.LinkModeDefault = LinkMode.Reference;
		}
	}
}

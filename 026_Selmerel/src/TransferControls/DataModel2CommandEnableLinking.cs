using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a data model view via dragging.
	/// </summary>
	public class DataModel2CommandEnableLinking : DataModel2CommandToggleDrag
	{
		public DataModel2CommandEnableLinking()
		{
			Descriptor = Localizable.Commands.DataModelCommandEnableLinking;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DataModelNonIdentifyingRelationship);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			// Toggles: when Reference is already active this turns linking off, otherwise it
			// switches to Reference.
			DataModelView.LinkMode = Checked ? LinkMode.None : LinkMode.Reference;
			// The default is stored as well, so it follows the mode just chosen, including None.
			DataModelView.LinkModeDefault = DataModelView.LinkMode;
		}

		public override bool Checked
		{
			get
			{
				var dataModelView = DataModelView;
				return dataModelView is not null && dataModelView.LinkMode == LinkMode.Reference;
			}
		}
	}
}

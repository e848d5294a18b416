using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a data model view via dragging.
	/// </summary>
	public class DataModel2CommandEnableDragging : DataModel2CommandToggleDrag
	{
		public DataModel2CommandEnableDragging()
		{
			Descriptor = Localizable.Commands.DataModelCommandEnableDragging;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.MoveNodes);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			// Only the current mode is set; LinkModeDefault keeps whatever the last linking
			// command stored.
			DataModelView.LinkMode = LinkMode.None;
		}

		/// <summary>
		/// Same test as the base property, with the view read once into a local.
		/// </summary>
		public override bool Checked
		{
			get
			{
				var dataModelView = DataModelView;
				return dataModelView is not null && dataModelView.LinkMode == LinkMode.None;
			}
		}
	}
}

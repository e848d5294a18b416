/*
 * Defines the tree-node command that opens the selected REST operation for editing. It is enabled
 * only while the RESTApiBrowser panel is open and reports IsRemoveTreeCommandApplicable, and
 * performing it hands the work to the browser control's EditOperationNode.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserCommandEditEndPoint : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserCommandEditEndPoint()
		{
			Name = "EditEndPoint";

			Descriptor = Localizable.Commands.EditRestRequest;

			// One image is loaded once and shared by the menu and toolbar entries.
			ImageSource btnImage = IconManager.GetImage(Localizable.Images.Edit);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				// Both the base rule and the panel check must hold.
				return base.Enabled && PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				// Returns false when the "RESTApiBrowser" panel is not open.
				return apiBrowserControl != null && apiBrowserControl.IsRemoveTreeCommandApplicable;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			apiBrowserControl.EditOperationNode();

		}

		#endregion
	}
}

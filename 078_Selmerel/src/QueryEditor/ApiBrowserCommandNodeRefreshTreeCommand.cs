/*
 * Defines the command that clears the API browser's search and refreshes the tree in the selected
 * pane. Its Enabled state ignores the base class and equals PopupEnabled. PopupEnabled needs the
 * RESTApiBrowser panel, IsRemoveTreeCommandApplicable and at least one node.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserCommandNodeRefreshTreeCommand : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserCommandNodeRefreshTreeCommand()
		{
			Name = "RefreshBrowserTree";

			Descriptor = Localizable.Commands.ApiBrowserCommandRefreshBrowserTree;

			System.Windows.Media.ImageSource btnImage = IconManager.GetImage(Localizable.Images.Refresh16);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return GetPopupEnabled();
			}
		}

		private bool GetPopupEnabled()
		{
			if (!(IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")
				is ApiBrowsersControlWPF apiBrowserControl))
			{
				return false;
			}

			// An empty tree gives false, so the command stays off while AllNodes.Count is 0.
			return apiBrowserControl.IsRemoveTreeCommandApplicable && apiBrowserControl.AllNodes.Count > 0;
		}
		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			// The search is cleared before the refresh, and both calls are skipped when no browser
			// control or selected tree is set.
			apiBrowserControl?.ClearSearch();
			apiBrowserControl?.SelectedControlTree?.RefreshView(null);
		}

		#endregion
	}
}

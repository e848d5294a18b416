/*
 * Defines the context-menu command that removes the selected REST operation node after the user
 * confirms. It overrides only PopupEnabled, so its Enabled value comes from the base class. The
 * popup entry depends on the RESTApiBrowser panel and IsRemoveTreeCommandApplicable.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;
using Selmerel.IDE;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserCommandRemoveOperationNode : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserCommandRemoveOperationNode()
		{
			Name = "RemoveApiOperationNode";

			Descriptor = Localizable.Commands.ApiBrowserCommandRemoveOperation;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.Remove16);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		public override bool PopupEnabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				return apiBrowserControl?.IsRemoveTreeCommandApplicable ?? false;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			MessageBoxResult YesNoResult = InfoBoxWPF.ShowYesNo(Localizable.Strings.AreYoutSureYouWantRemove);

			// Any result other than Yes leaves the tree untouched.
			if (YesNoResult != MessageBoxResult.Yes)
				return;

			var restOperationNode = apiBrowserControl.SelectedPaneApiSet;
			// The removal itself is done by the browser control's RemoveOperationNode.
			apiBrowserControl.RemoveOperationNode();
		}

		#endregion
	}
}

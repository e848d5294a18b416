/*
 * Defines the toolbar command that removes the current API tree from the browser. It is enabled
 * when base.Enabled holds and the RESTApiBrowser panel reports IsRemoveTreeCommandApplicable.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Transfer.UiSupport;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandRemoveTree : ApiBrowserCommandBase
	{
		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				return base.Enabled && PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				return apiBrowserControl?.IsRemoveTreeCommandApplicable ?? false;
			}
		}

		#endregion

		#region Constructors

		public ApiBrowserToolbarCommandRemoveTree()
		{
			Name = "RemoveApiTree";

			Descriptor = Localizable.Commands.ApiBrowserCommandRemoveTree;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.ApiRemove);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			apiBrowserControl.RemoveCurrentApiTree();
			// User options are marked as needing a save only after RemoveCurrentApiTree returns,
			// so the flag is not set if that call throws.
			UserOptions.NeedsSaving = true;
		}

		#endregion
	}
}

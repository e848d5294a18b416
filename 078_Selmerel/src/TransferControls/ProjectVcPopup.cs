/*
 * Source-control popup entry for a project explorer item. It is shown and enabled only when the
 * version-control controller exists and the item's version-control action is neither None nor
 * flagged Ignored. Perform has no body.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Infragistics.Win;

namespace Selmerel.TransferControls
{
	internal class ProjectVcPopup : ProjectVcCommandBase
	{
		public ProjectVcPopup()
		{
			Descriptor = Localizable.Commands.SourceControl;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.SourceControl16);
		}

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
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored);
			}
		}

		protected override void Perform()
		{
		}	
		
	}
}

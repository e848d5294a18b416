/*
 * Base for project explorer source-control commands. It exposes the controller's version-control
 * controller, and shows and enables commands only while that controller exists.
 */
using Selmerel.Versioning;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	internal abstract class ProjectVcCommandBase : ProjectExplorerCommandBase
	{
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
				return VcController != null;
			}
		}
		
		protected VcController VcController
		{
			get
			{
				return Controller.VcController;
			}
		}
		
	}
}

/*
 * Base for pending-changes commands. Each reaches the PendingChangesControl through the
 * controller, and each is shown and enabled only while a controller with a version-control
 * provider exists.
 */
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.QueryEditor;

namespace Selmerel.TransferControls
{
	internal abstract class PendingChangesCommandBase : ProjectCommandBase
	{
		public PendingChangesControl PendingChangesControl
		{
			get
			{
				return Controller.PendingChangesControl;
			}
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
				return Controller != null && Controller.VcProvider != null;
			}
		}
	}
}

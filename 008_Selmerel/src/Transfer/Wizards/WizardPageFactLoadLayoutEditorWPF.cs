/*
 * Layout builder page for loading facts. It is the standard layout editor page, except that its
 * constructor stops users from deleting rows in the layout builder.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;

using Selmerel.Controls.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "TreeLayoutPage", Title = "Layout Builder", Tooltip = "Layout Builder Properties")]
	public class WizardPageFactLoadLayoutEditorWPF : WizardPageLayoutEditorWPF
	{
		public WizardPageFactLoadLayoutEditorWPF() : base()
		{
			LayoutBuilderControl.AllowUserToDeleteRows = false;
		}
	}
}

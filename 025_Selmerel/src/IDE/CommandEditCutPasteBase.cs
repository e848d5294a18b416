/*
 * Base for clipboard commands in the Edit category. Both menu and popup enabling depend on whether
 * the selected document implements ISupportsCutCopyPaste. Document and CopyDocument return the
 * selected document cast to the needed interface, or null if it does not implement it.
 */
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public abstract class CommandEditCutPasteBase : StandardCommand
	{
		protected CommandEditCutPasteBase()
		{
			Category = "Edit";
		}

		public override bool Enabled
		{
			get { return IdeManager.Instance.SelectedDocument is ISupportsCutCopyPaste; }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}
		protected ISupportsCutCopyPaste Document
		{
			get { return IdeManager.Instance.SelectedDocument as ISupportsCutCopyPaste; }
		}

		protected ISupportsCopy CopyDocument
		{
			get { return IdeManager.Instance.SelectedDocument as ISupportsCopy; }
		}
	}
}

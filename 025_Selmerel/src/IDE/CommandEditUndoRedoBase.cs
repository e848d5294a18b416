/*
 * Base for undo and redo commands in the Edit category. It is enabled whenever the selected
 * document implements ISupportsUndoRedo; CommandCount starts at 1 and subclasses may change it.
 */
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public abstract class CommandEditUndoRedoBase : StandardCommand
	{
		protected CommandEditUndoRedoBase()
		{
			Category = "Edit";
			CommandCount = 1;
		}

		protected ISupportsUndoRedo Document
		{
			get { return IdeManager.Instance.SelectedDocument as ISupportsUndoRedo; }
		}

		protected int CommandCount { get; set; }

		public override bool Enabled
		{
			get { return Document != null; }
		}
	}
}

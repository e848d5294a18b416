/*
 * Base for editor elements. OnProgramUpdated renders, updates or removes controls depending on
 * IsActive, and tracks in _rendered whether controls exist. Overrides must call the base
 * RenderControls and RemoveControls to keep that flag right.
 */
namespace JaldaLin
{
	public abstract class EditorElement
	{
		public int ElementIndex => _elementIndex;
		private bool _rendered;

		protected readonly int _elementIndex;
		protected readonly IEditor _editor;

		protected EditorElement(int elementIndex, IEditor editor)
		{
			_elementIndex = elementIndex;
			_editor = editor;
		}

		public void OnProgramUpdated()
		{
			if (!IsActive())
			{
				if (_rendered)
				{
					RemoveControls();
				}
			}
			else
			{
				if (!_rendered)
				{
					RenderControls();
				}
				UpdateControls();
			}
		}

		protected virtual bool IsActive()
		{
			return false;
		}

		protected virtual void RemoveControls()
		{
			_rendered = false;
		}

		protected virtual void RenderControls()
		{
			_rendered = true;
		}

		protected virtual void UpdateControls()
		{
		}

		/// <summary>
		/// Subclasses call this to tell the editor after they change the program.
		/// </summary>
		protected virtual void UpdateProgram()
		{
			_editor.OnProgramUpdated(this);
		}
	}
}

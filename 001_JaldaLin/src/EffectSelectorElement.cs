/*
 * Shows an effect picker for the current group only when that group holds more than one effect.
 * Picking marks the effect as user-selected, updates the program when the effect differs, and
 * always transmits the full program.
 */
using Microsoft.Maui.Controls;
using System;
using System.Linq;

namespace JaldaLin
{
	public class EffectSelectorElement : EditorElement
	{
		private EffectSelectorView _selector;

		public EffectSelectorElement(int elementIndex, IEditor editor)
			: base(elementIndex, editor)
		{
		}

		protected override bool IsActive()
		{
			var group = EffectsRepository.GetGroup(_editor.Program.EffectId);
			if (group is null)
			{
				// A missing group breaks into an attached debugger and hides the element.
				System.Diagnostics.Debugger.Break();
				return false;
			}
			return group.Effects.Count() > 1;
		}

		protected override void RenderControls()
		{
			base.RenderControls();
			_selector = new EffectSelectorView();
			_selector.Changed += SelectorChangedHandler;
			_editor.AddElementControls(_elementIndex, _selector);
		}

		private void SelectorChangedHandler()
		{
			_editor.IsEffectInGroupSelectedByUser = true;
			if (_editor.Program.EffectId != _selector.EffectId)
			{
				int id = _selector.EffectId;
				_editor.UpdateProgramEffect(id);
				UpdateProgram();
			}
			// This is sent even when the picked effect equals the current one.
			_editor.TransmitFullProgram();
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			if (_selector is null)
			{
				return;
			}
			_selector.SetGroupAndEffect(_editor.Program.EffectId);

			UpdateColors();
		}

		public void RenderIcons()
		{
			if (_selector is null)
			{
				return;
			}
			var colors = EffectColors.FromProgramEditor(_editor.Program);
			// When the selector's bottom on the page lies below the editor's AbsoluteY, only the
			// colors are set; otherwise the icons are rendered. For example, a top of 500 and a
			// height of 100 against 400 gives SetColors.
			if (UIUtils.GetLocationOnPage(_selector).Y + _selector.Height > _editor.AbsoluteY)
			{
				_selector.SetColors(colors);
			}
			else
			{
				_selector.RenderIcons(colors);
			}
		}

		private void UpdateColors()
		{
			var colors = EffectColors.FromProgramEditor(_editor.Program);
			_selector.SetColors(colors);
		}

		protected override void RemoveControls()
		{
			base.RemoveControls();
			_selector.Changed -= SelectorChangedHandler;
			_editor.RemoveElementControls(_selector);
			_selector = null;
		}
	}
}

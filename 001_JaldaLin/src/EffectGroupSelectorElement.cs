/*
 * Shows the effect group selector. When the user picks a different group, it switches the program
 * to that group's effect and transmits the full program. It also keeps the selector's current
 * group, colors, icons and layer icon in step with the program.
 */
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JaldaLin
{
	public class EffectGroupSelectorElement : EditorElement
	{
		private EffectGroupSelectorView _selector;

		public EffectGroupSelectorElement(int elementIndex, IEditor editor)
			: base(elementIndex, editor)
		{
		}

		public bool IsVisible
		{
			set
			{
				if (_selector is null)
				{
					return;
				}
				_selector.IsVisible = value;
			}
		}

		protected override bool IsActive()
		{
			return true;
		}

		protected override void RenderControls()
		{
			base.RenderControls();
			_selector = new EffectGroupSelectorView(_editor);
			_selector.Changed += SelectorChangedHandler;
			_editor.AddElementControls(_elementIndex, SelmerelSizes.StandardSpacing, _selector);
			_selector.UpdateLayerIcon();
		}

		private async void SelectorChangedHandler()
		{
			try
			{
				var program = _editor.Program;
				if (program is null)
				{
					return;
				}
				var oldGroup = EffectsRepository.GetGroup(program.EffectId);
				// -1 stands for a program whose effect has no group, so any chosen group counts as
				// a change.
				int oldGroupEffectId = oldGroup?.EffectId ?? -1;
				var newGroup = EffectsRepository.GetGroup(_selector.GroupEffectId);
				int newGroupEffectId = newGroup.EffectId;
				if (oldGroupEffectId != newGroupEffectId)
				{
					// Switching to group 999 with no layers first tries to add one. If that fails,
					// OnProgramUpdated resets the selector to the program's group and nothing is
					// sent.
					if (newGroup.EffectId == 999 && program.Layers.Count == 0)
					{
						if (!_editor.AddLayer(false))
						{
							OnProgramUpdated();
							return;
						}
					}
					// Clearing this flag makes the name element show the group name rather than an
					// effect name.
					_editor.IsEffectInGroupSelectedByUser = false;
					_editor.UpdateProgramEffect(newGroup.EffectId);
					UpdateProgram();
					// The full program is sent 300 ms after the editor has been updated, resuming
					// on the captured context.
					await Task.Delay(300).ConfigureAwait(true);
					_editor.TransmitFullProgram();
				}
				else
				{
					if (newGroup.Effects.Count() == 1)
					{
						// if a group with a single effect is selected, transmit program immediately
						_editor.TransmitFullProgram();
					}
				}
			}
			catch (Exception)
			{
				// Exceptions break into an attached debugger and are otherwise swallowed.
				System.Diagnostics.Debugger.Break();
			}
		}

		public void RenderIcons()
		{
			var colors = EffectColors.FromProgramEditor(_editor.Program);
			_selector.RenderIcons(colors);
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			if (_selector is null)
			{
				return;
			}
			var group = EffectsRepository.GetGroup(_editor.Program.EffectId);
			// A program effect without a group selects -1.
			int id = group?.EffectId ?? -1;
			_selector.GroupEffectId = id;

			UpdateColors();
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

		public void UpdateLayerIcon()
		{
			_selector?.UpdateLayerIcon();
		}
	}
}

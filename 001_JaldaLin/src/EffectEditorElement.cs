/*
 * Shows the effect's color, random and background buttons, and acts as the IColorHolder for a
 * child ColorSelectorElement at the next element index. Clicking a color button records its index,
 * and the child element re-checks SelectedColor to show or remove the color selector. Color edits
 * from the selector come back through UpdateColor, which updates the button and the program
 * parameters and then transmits. The random button switches the chaser's color table between
 * random and specific.
 */
using Microsoft.Maui.Graphics;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JaldaLin
{
	public class EffectEditorElement : EditorElement, IColorHolder
	{
		public TrueColor SelectedColor
		{
			get
			{
				// A color counts as selected only for button indices 0 to 3 while controls are
				// shown. RemoveControls resets _currentEffectId to -1, so the selector goes away
				// with them.
				bool currentButtonIsSelectedColor = _buttonIndex >= 0
					&& _buttonIndex <= 3
					&& _currentEffectId != -1;
				return currentButtonIsSelectedColor ? _editor.Program.GetColor(_buttonIndex) : null;
			}
		}

		int _currentEffectId = -1;
		int _buttonIndex = -1;

		EffectEditorView _effectEditorView;
		readonly ColorSelectorElement _colorSelectorElement;

		public EffectEditorElement(int elementIndex, IEditor editor)
			: base(elementIndex, editor)
		{
			// The selector's height is the editor height minus the effect editor bar and a 10-unit
			// gap.
			_colorSelectorElement = new ColorSelectorElement(elementIndex + 1, editor, this)
			{
				ColorSelectorHeight = () => _editor.Height - SelmerelSizes.EffectEditorHeight - 10 
			};
		}

		protected override bool IsActive()
		{
			var effect = EffectsRepository.GetEffect(_editor.Program.EffectId);
			return effect != null && (effect.ColorsCount > 0 || effect.ChaserEnabled || effect.HasBackground);
		}

		protected override void RenderControls()
		{
			base.RenderControls();
			_effectEditorView = new EffectEditorView();
			_effectEditorView.RandomButtonClicked += RandomButtonClickedHandler;
			_effectEditorView.ColorButtonClicked += ColorButtonClickedHandler;
			_editor.AddElementControls(_elementIndex, 10, _effectEditorView);
		}

		protected override void RemoveControls()
		{
			base.RemoveControls();
			_effectEditorView.RandomButtonClicked -= RandomButtonClickedHandler;
			_effectEditorView.ColorButtonClicked -= ColorButtonClickedHandler;
			_editor.RemoveElementControls(_effectEditorView);
			_effectEditorView = null;
			_currentEffectId = -1;

			// because colors become invisible when effect doesn't support multiple colors 
			_colorSelectorElement.OnProgramUpdated();
		}

		private Color[] GetColors(Effect effect)
		{
			// Reads program colors 0 up to ColorsCount - 1, so ColorsCount 2 gives colors 0 and 1.
			var colors = Enumerable
				.Range(0, effect.ColorsCount)
				.Select(i => _editor.Program.GetColor(i))
				.Select(x => x.ToColor()).ToList();
			return colors.ToArray();
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();

			var effect = EffectsRepository.GetEffect(_editor.Program.EffectId);
			if (effect == null)
			{
				return;
			}
			_currentEffectId = _editor.Program.EffectId;
			var chaserConfig = new ChaserConfig(_editor.Program.RandomChaserConfig);
			var randomEnabled = chaserConfig.GetColorTable() == ColorTableType.Random;
			_effectEditorView.UpdateView(GetColors(effect), effect.ChaserEnabled, effect.HasBackground, randomEnabled);
			_colorSelectorElement.OnProgramUpdated();
		}

		private void ColorButtonClickedHandler(object sender, ColorRadioButtonEventArgs e)
		{
			// A deselected button sets the index to -1, which makes SelectedColor null and removes
			// the selector.
			_buttonIndex = e.IsSelected ? e.ButtonIndex : -1;
			_colorSelectorElement.OnProgramUpdated();
		}

		public void HideColorSelector()
		{
			_effectEditorView?.HideColorSelector();
		}

		private void RandomButtonClickedHandler(bool randomSelected, bool backgroundSelected)
		{
			var chaserConfig = new ChaserConfig(_editor.Program.RandomChaserConfig);
			chaserConfig.SetColorTable(randomSelected ? ColorTableType.Random : ColorTableType.Specific);
			// The chaser config is stored back in its decimal form before the editor is told
			// colors changed and the config is transmitted.
			_editor.Program.RandomChaserConfig = chaserConfig.GetDec();
			_editor.ColorUpdated();
			_editor.TransmitProgramForChaserConfig();
			if (!backgroundSelected)
			{
				HideColorSelector();
			}
		}

		#region IColorHolder implementation

		public bool CanUpdateColor()
		{
			return true;
		}

		public void UpdateColor()
		{
			// Needs a selected color. The button index is also used as the program color index.
			_effectEditorView.SetColor(_buttonIndex, SelectedColor.ToColor());
			_editor.Program.UpdateParamsFromColor(_buttonIndex);
			_editor.TransmitProgram();
			_editor.ColorUpdated();
		}

		#endregion IColorHolder implementation

		public async Task ScrollToColorSelector()
		{
			// Subtracting one from the child's index scrolls to this element, the row above the
			// selector.
			await _editor.ScrollToControl(_colorSelectorElement.ElementIndex - 1);
		}

		public void EndEditing()
		{
			_colorSelectorElement.EndEditing();
		}
	}
}

/*
 * Shows a centered label with the effect's name when the user chose an effect inside a group.
 * Otherwise it shows the group's name, or "- - -" when there is no program.
 */
using Microsoft.Maui.Controls;
using System;
using System.Text;

namespace JaldaLin
{
	public class EffectNameElement : EditorElement
	{
		Label _label;
		public EffectNameElement(int elementIndex, IEditor editor)
			: base(elementIndex, editor)
		{
		}

		protected override bool IsActive()
		{
			return true;
		}

		protected override void RenderControls()
		{
			base.RenderControls();
			_label = new SelmerelLabel
			{
				HeightRequest = SelmerelSizes.StandardHeight,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			_editor.AddElementControls(_elementIndex, SelmerelSizes.Spacing, _label);
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			// Step markers are added as the code goes on, so an exception report shows how far it
			// got, for example whether the effect lookup or the group lookup failed.
			var sb = new StringBuilder();
			try
			{
				sb.Append("s1");
				if (_label == null)
				{
					sb.Append("s2");
					return;
				}
				string text = "- - -";
				if (_editor.Program != null)
				{
					sb.Append("s3");
					var id = _editor.Program.EffectId;
					if (_editor.IsEffectInGroupSelectedByUser)
					{
						sb.Append("s4");
						text = EffectsRepository.GetEffect(id).Name;
						sb.Append("s5");
					}
					else
					{
						sb.Append("s6");
						text = EffectsRepository.GetGroup(id).Name;
						sb.Append("s7");
					}
					sb.Append("s8");
				}
				_label.Text = text;
				sb.Append("s9");
			}
			catch (Exception ex)
			{
				// The exception is reported with the marker string and not rethrown, so the label
				// keeps its previous text.
				ex.ShitHappens(sb.ToString());
			}
		}

		protected override void RemoveControls()
		{
			base.RemoveControls();
			_editor.RemoveElementControls(_label);
			_label = null;
		}
	}
}

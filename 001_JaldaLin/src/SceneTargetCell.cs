/*
 * Draws one row of the scene target list and forwards taps to the SceneTargetCellViewModel set as
 * its binding context. The layout is built once in the constructor. Bindings then keep the
 * selection, brightness and last-program state in sync with the view model, and
 * OnBindingContextChanged fills in the per-target icon and title. Icons and labels ignore input,
 * so taps reach transparent boxes underneath that run the view model's commands.
 */
using System;

namespace JaldaLin
{
	public class SceneTargetCell : Microsoft.Maui.Controls.Grid
	{
		private SkiaTargetIcon _targetIcon;
		private SelmerelLabel _linkedProgramLabel;
		private SelmerelLabel _linkedBrightnessLabel;
		private SelmerelImageButton _brightnessButton;
		private SkiaEffectIcon _programIcon;

		private SceneTargetCellViewModel ViewModel => BindingContext as SceneTargetCellViewModel;

		public SceneTargetCell()
		{
			Margin = 5;
			RowSpacing = 2;
			ColumnSpacing = 5;

			BuildLayoutForScene();

			_targetIcon.SetBinding(SkiaIconBase.IsSelectedProperty, nameof(SceneTargetCellViewModel.IsSelected));
			// The brightness button is drawn at half opacity and disabled while the target is not
			// selected.
			_brightnessButton.SetBinding(Microsoft.Maui.Controls.VisualElement.OpacityProperty, nameof(SceneTargetCellViewModel.IsSelected), converter: new FuncConverter<bool, double>(v => v ? 1 : 0.5));
			_brightnessButton.SetBinding(Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, nameof(SceneTargetCellViewModel.IsSelected));
			_brightnessButton.SetBinding(SelmerelImageButton.IsSelectedProperty, nameof(SceneTargetCellViewModel.IsBrightnessSelected));
			_programIcon.SetBinding(SkiaIconBase.IsSelectedProperty, nameof(SceneTargetCellViewModel.IsLastProgramSelected));
			// Converters turn the existing program into its localized name with a status suffix,
			// and turn the detail into the brightness text.
			_linkedProgramLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, nameof(SceneTargetCellViewModel.ExistingLastProgram), converter: new FuncConverter<IProgram, string>(GetLastProgramName));
			_linkedBrightnessLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, nameof(SceneTargetCellViewModel.Detail), converter: new FuncConverter<string, string>(GetBrightnessText));
		}

		private static string GetBrightnessText(string detail)
		{
			// For example, a detail of " 50 %" gives "Master 50 %".
			return "Master" + detail;
		}

		private static string GetLastProgramName(IProgram program)
		{
			var name = "UNKNOWN";
			var key = "";
			// If localizing throws, the error is reported with the key and name, and name stays
			// "UNKNOWN".
			try
			{
				key = program?.Name;
				name = Localization.Localize(key);
			}
			catch (Exception x)
			{
				Tiamat.ShitHappens(x, $"key:{key}, name:{name}");
			}

			// A null program gets no suffix; a tile is shown as linked, and any other program as
			// modified.
			if (program?.IsTile == true)
				return name + " (" + Localization.Current.scenes_program_linked + ")";
			if (program?.IsTile == false)
				return name + " (" + Localization.Current.scenes_program_modified + ")";

			return name;
		}

		private void BuildLayoutForScene()
		{
			RowDefinitions.Add(new Microsoft.Maui.Controls.RowDefinition { Height = 40 });
			RowDefinitions.Add(new Microsoft.Maui.Controls.RowDefinition { Height = 40 });

			// RowSpacing is already 2 here, so the first column is 82 wide. The last column, 40
			// wide, holds the program icon and the brightness button.
			ColumnDefinitions.Add(new Microsoft.Maui.Controls.ColumnDefinition { Width = new Microsoft.Maui.GridLength(80 + RowSpacing) });
			ColumnDefinitions.Add(new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star });
			ColumnDefinitions.Add(new Microsoft.Maui.Controls.ColumnDefinition { Width = 40 });

			// A margin of -5 cancels the cell's margin of 5, so the background also fills that
			// border across all three columns and both rows.
			var backbgBox = new Microsoft.Maui.Controls.BoxView { BackgroundColor = SelmerelColors.DefaultBackgroundColor, Margin = -5 };
			this.Children_Add(backbgBox, 0, 0);
			Grid.SetColumnSpan(backbgBox, 3);
			Grid.SetRowSpan(backbgBox, 2);

			var backTap = new Microsoft.Maui.Controls.BoxView { BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent };
			var backTapGesture = new Microsoft.Maui.Controls.TapGestureRecognizer();
			backTapGesture.Tapped += TargetTappedHandler;
			backTap.GestureRecognizers.Add(backTapGesture);
			this.Children_Add(backTap, 0, 0);
			// Covers the icon and label columns. The icon and labels on top are input-transparent,
			// so taps there land on this box and toggle the target.
			Grid.SetColumnSpan(backTap, 2);
			Grid.SetRowSpan(backTap, 2);

			_targetIcon = new SkiaTargetIcon { FontSize = 11, TitleBoxSize = 32, InputTransparent = true, IsFillFrame = true, WithTitle = true, IsSelected = false, BorderSize = SelmerelSizes.EffectRendererBorder, IsIconStretched = true };
			this.Children_Add(_targetIcon, 0, 0);
			Grid.SetRowSpan(_targetIcon, 2);

			_linkedProgramLabel = new SelmerelLabel { InputTransparent = true, HorizontalTextAlignment = Microsoft.Maui.TextAlignment.End, VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center };
			this.Children_Add(_linkedProgramLabel, 1, 0);

			_linkedBrightnessLabel = new SelmerelLabel { InputTransparent = true, HorizontalTextAlignment = Microsoft.Maui.TextAlignment.End, VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center };
			this.Children_Add(_linkedBrightnessLabel, 1, 1);

			_brightnessButton = new SelmerelImageButton("ic_action_brightness_high.png", false, false);
			_brightnessButton.Clicked += BrightnessButtonClickedHandler;
			this.Children_Add(_brightnessButton, 2, 1);

			// Same pattern in the top-right cell: the program icon ignores input, and this box
			// beneath it receives the tap.
			var programBack = new Microsoft.Maui.Controls.BoxView { BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent };
			var programTapGesture = new Microsoft.Maui.Controls.TapGestureRecognizer();
			programTapGesture.Tapped += ProgramTappedHandler;
			programBack.GestureRecognizers.Add(programTapGesture);
			this.Children_Add(programBack, 2, 0);

			_programIcon = new SkiaEffectIcon { WithTitle = false, InputTransparent = true, BorderSize = SelmerelSizes.EffectRendererBorder, IsIconStretched = true };
			this.Children_Add(_programIcon, 2, 0);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// A context that is not a SceneTargetCellViewModel, including null, leaves the cell
			// unchanged.
			if (ViewModel == null) return;

			_targetIcon.SetTarget(ViewModel.Target);

			// Targets with a LastProgram of 0 or less are shown at half opacity and ignore all
			// input, so none of the three commands can run for them.
			var canModify = ViewModel.Target.LastProgram > 0;
			_programIcon.RenderFromProgram(ViewModel.ExistingLastProgram, false);

			Opacity = canModify ? 1 : 0.5;
			InputTransparent = !canModify;

			_targetIcon.TitleText = ViewModel.Text;
		}

		private void TargetTappedHandler(object sender, EventArgs e)
		{
			ViewModel?.TargetTappedCommand?.Execute(null);
		}

		private void BrightnessButtonClickedHandler()
		{
			ViewModel?.BrightnessTappedCommand?.Execute(null);
		}

		private void ProgramTappedHandler(object sender, EventArgs e)
		{
			ViewModel?.ProgramTappedCommand?.Execute(null);
		}
	}
}

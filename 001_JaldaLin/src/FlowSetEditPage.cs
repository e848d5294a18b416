/*
 * Walks the user through the positions of a flow set one at a time. At each position the core
 * service selects the lights for that spot. Appearing runs the base save first, which stores a new
 * target, and then resets to the first position. Prev and Next move the index, and SetPosition
 * updates the label, the button states and the core selection together.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
	public class FlowSetEditPage : BaseTargetEditPage
	{
		/// <summary>
		/// Zero-based index of the current position, kept between 0 and SetSize - 1 by the button
		/// states.
		/// </summary>
		private int _position;

		private Label _descriptionLabel;
		private Label _flowSetSizeLabel;
		private SelmerelButton _nextPositionButton;
		private SelmerelButton _prevPositionButton;

		public FlowSetEditPage (ITarget target) : base (target)
		{
			Title = Localization.Current.targets_name_flow_set;
			InitControls ();
		}

		/// <summary>
		/// base.OnAppearing saves the target before SetPosition(0) sends the first selection.
		/// Returning to this page always restarts at the first position.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			SetPosition (0);
		}

		private void InitControls ()
		{
			var layout = new Grid { RowSpacing = 8, Padding = new Thickness(8) };

			layout.RowDefinitions.Add (new RowDefinition { Height = 40 });
			layout.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (2, GridUnitType.Star) });
			layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (4, GridUnitType.Star) });
			layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
			layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

			layout.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			layout.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			_descriptionLabel = new SelmerelLabel {
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap
			};
			var positionsText = new SelmerelLabel {
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = SelmerelSizes.Small * 2,
				Text = Localization.Current.targets_positions
			};
			_flowSetSizeLabel = new SelmerelLabel {
				VerticalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = SelmerelSizes.Small * 2
			};

			ViewExtensions.Children_Add (layout, _descriptionLabel, 0, 1);
			Grid.SetColumnSpan (_descriptionLabel, 2);
			ViewExtensions.Children_Add (layout, positionsText, 0, 2);
			Grid.SetColumnSpan (positionsText, 2);
			ViewExtensions.Children_Add (layout, _flowSetSizeLabel, 0, 3);
			Grid.SetColumnSpan (_flowSetSizeLabel, 2);

			// Replaces the header made by the base constructor, so the header that OnAppearing and
			// SaveData use is the one shown on screen.
			Header = new SetHeaderView ();
			ViewExtensions.Children_Add (layout, Header, 0, 0);
			Grid.SetColumnSpan (Header, 2);

			_descriptionLabel.Text = Localization.Current.targets_create_flow_description;
			_prevPositionButton = new SelmerelButton (false) { IsEnabled = false, Text = Localization.Current.general_prev };
			_prevPositionButton.Clicked += PreviousPositionHandler;

			_nextPositionButton = new SelmerelButton (false) { Text = Localization.Current.general_next };
			_nextPositionButton.Clicked += NextPositionHandler;

			ViewExtensions.Children_Add (layout, _prevPositionButton, 0, 4);
			ViewExtensions.Children_Add (layout, _nextPositionButton, 1, 4);

			SetContent(layout);
		}

		private void PreviousPositionHandler (object sender, EventArgs e)
		{
			SetPosition (_position - 1);
		}

		private void NextPositionHandler (object sender, EventArgs e)
		{
			SetPosition (_position + 1);
		}

		/// <summary>
		/// The label shows a one-based position. Example with SetSize 3: index 0 shows position 1
		/// with Prev disabled. Index 2 shows position 3 with Next disabled, since 3 &lt; 3 is
		/// false.
		/// </summary>
		private void SetPosition (int newPosition)
		{
			_position = newPosition;
			_flowSetSizeLabel.Text = SetCommon.FormatFlowSetLightsInPositionString (_target.SetSize, _position + 1);
			_prevPositionButton.IsEnabled = (_position > 0);
			_nextPositionButton.IsEnabled = (_position + 1 < _target.SetSize);
			CoreService.Current.SelectSetWizardTarget (_target.SetSize, _target.SetAddress, _position);
		}
	}
}

/*
 * Lets the user name a new flow set and choose its number of positions, between 2 and 32, before
 * positioning the lights. The +1 and -1 buttons change _target.SetSize directly, and
 * UpdateSizeControls refreshes the label and the button states after each change. OK copies the
 * header name into the target and pushes FlowSetEditPage with the same target and deleted target.
 * Going back returns to the root page instead of the previous one.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
	public class FlowSetAddPage : BaseTargetPage
	{
		/// <summary>
		/// Limits are kept only by disabling the buttons; SetSize accepts any value.
		/// </summary>
		private const int MIN_SIZE = 2;
		private const int MAX_SIZE = 32;

		private Grid _layout;
		private SetHeaderView _header;
		private Label _descriptionLabel;
		private Label _flowSetSizeLabel;
		private SelmerelButton _incSizeButton;
		private SelmerelButton _decSizeButton;
		private SelmerelButton _confirmButton;

		/// <summary>
		/// InitControls must run first, because LoadData and UpdateSizeControls use the controls it
		/// creates.
		/// </summary>
		public FlowSetAddPage (ITarget target) : base (target)
		{
			Title = Localization.Current.targets_name_flow_set;
			InitControls ();
			LoadData ();
			UpdateSizeControls ();
		}

		/// <summary>
		/// Six rows: header, description, the positions caption, the size number, the -1/+1
		/// buttons, and OK. Rows 2 to 5 share the leftover height 2:4:1:1.
		/// </summary>
		private void InitControls ()
		{
			_layout = new Grid { RowSpacing = 8, Padding = 8 };

			_layout.RowDefinitions.Add (new RowDefinition { Height = 40 });
			_layout.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			_layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (2, GridUnitType.Star) });
			_layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (4, GridUnitType.Star) });
			_layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
			_layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

			_layout.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			_layout.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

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

			ViewExtensions.Children_Add (_layout, _descriptionLabel, 0, 1);
			Grid.SetColumnSpan (_descriptionLabel, 2);
			ViewExtensions.Children_Add (_layout, positionsText, 0, 2);
			Grid.SetColumnSpan (positionsText, 2);
			ViewExtensions.Children_Add (_layout, _flowSetSizeLabel, 0, 3);
			Grid.SetColumnSpan (_flowSetSizeLabel, 2);

			_header = new SetHeaderView ();
			ViewExtensions.Children_Add (_layout, _header, 0, 0);
			Grid.SetColumnSpan (_header, 2);

			InitCreateControls ();

			SetContent(_layout);
		}

		private void InitCreateControls ()
		{
			_descriptionLabel.Text = Localization.Current.targets_create_flow_description_size;
			_incSizeButton = new SelmerelButton (false) { Text = "+1" };
			_incSizeButton.Clicked += IncreaseSize;

			// Starts disabled, but UpdateSizeControls in the constructor resets it from the actual
			// size.
			_decSizeButton = new SelmerelButton (false) { Text = "-1", IsEnabled = false };
			_decSizeButton.Clicked += DecreaseSize;

			_confirmButton = new SelmerelButton (false) { Text = Localization.Current.general_ok };
			_confirmButton.Clicked += ConfirmHandler;

			ViewExtensions.Children_Add (_layout, _incSizeButton, 1, 4);
			ViewExtensions.Children_Add (_layout, _decSizeButton, 0, 4);
			ViewExtensions.Children_Add (_layout, _confirmButton, 0, 5);
			Grid.SetColumnSpan (_confirmButton, 2);
		}

		private void IncreaseSize (object sender, EventArgs e)
		{
			SetSize (_target.SetSize + 1);
		}

		private void DecreaseSize (object sender, EventArgs e)
		{
			SetSize (_target.SetSize - 1);
		}

		private void SetSize (int size)
		{
			_target.SetSize = size;
			UpdateSizeControls ();
		}

		/// <summary>
		/// Example: at size 2, -1 is disabled and +1 is enabled; at 32, only -1 is enabled; at 10,
		/// both are enabled.
		/// </summary>
		private void UpdateSizeControls ()
		{
			_flowSetSizeLabel.Text = _target.SetSize + "";
			_incSizeButton.IsEnabled = true;
			_decSizeButton.IsEnabled = (_target.SetSize > MIN_SIZE);
			_incSizeButton.IsEnabled = (_target.SetSize < MAX_SIZE);
		}

		/// <summary>
		/// The target is not stored here; FlowSetEditPage saves it when it appears.
		/// </summary>
		private async void ConfirmHandler (object sender, EventArgs e)
		{
			SaveData ();
			var page = new FlowSetEditPage (_target) { DeletedTarget = DeletedTarget };
			await SelmerelNavigation.Current.PushAsync (page);
		}

		private void LoadData ()
		{
			_header.Name = _target.Name;
		}

		private void SaveData ()
		{
			_target.Name = _header.Name;
		}

		protected override void OnNavigatingBack()
		{
			SelmerelNavigation.Current.PopToRootAsync();
		}
	}
}

/*
 * Lets the user create or edit a scene through a name entry, a description and a list of targets,
 * with an accept button in the navigation bar. An Id of 0 marks a new program. It selects the
 * "create" texts and, on accept, SetNewProgram instead of SaveScene. The name is written into the
 * program as it is typed, and the target list is reloaded on each appearance. Accept is enabled
 * only while at least one target is selected.
 */
using System.Linq;

namespace JaldaLin
{
	public class ScenePage : SelmerelPage
	{
		private readonly IProgram _program;
		private readonly SceneTargetsListView _listView;
		private readonly ToolbarButton _acceptButton;

		public ScenePage(IProgram program)
		{
			_program = program;

			Title = _program.Id == 0 ? Localization.Current.scenes_page_create_title : Localization.Current.scenes_page_edit_title;
			var description = _program.Id == 0 ? Localization.Current.scenes_page_create_description : Localization.Current.scenes_page_edit_description;

			var descriptionLabel = new SelmerelLabel { VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center, LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap, Text = description };

			var nameEntry = new SelmerelEntry { Text = program.Name, Margin = SelmerelSizes.Spacing };
			nameEntry.TextChanged += SceneNameEntryTextChangedHandler;

			_listView = new SceneTargetsListView(this, program);

			// The two columns split the width 2:5. The rows hold the name, the description and a
			// star row, so the target list takes the remaining height; the description and the
			// list span both columns.
			var grid = new Microsoft.Maui.Controls.Grid
			{
				ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection
				{
					new Microsoft.Maui.Controls.ColumnDefinition {Width = new Microsoft.Maui.GridLength(2, Microsoft.Maui.GridUnitType.Star)},
					new Microsoft.Maui.Controls.ColumnDefinition {Width = new Microsoft.Maui.GridLength(5, Microsoft.Maui.GridUnitType.Star)}
				},
				RowDefinitions = new Microsoft.Maui.Controls.RowDefinitionCollection
				{
					new Microsoft.Maui.Controls.RowDefinition {Height = Microsoft.Maui.GridLength.Auto},
					new Microsoft.Maui.Controls.RowDefinition {Height = Microsoft.Maui.GridLength.Auto},
					new Microsoft.Maui.Controls.RowDefinition {Height = Microsoft.Maui.GridLength.Star}
				}
			};

			var nameControl = new SelmerelLabel { Text = Localization.Current.general_name, VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center };

			grid.Children_Add(nameControl, 0, 0);
			grid.Children_Add(nameEntry, 1, 0);

			grid.Children_Add(descriptionLabel, 0, 1);
			grid.Children_Add(_listView, 0, 2);

			Microsoft.Maui.Controls.Grid.SetColumnSpan(descriptionLabel, 2);
			Microsoft.Maui.Controls.Grid.SetColumnSpan(_listView, 2);

			_acceptButton = new ToolbarButton("toolbar_ic_action_accept.png", false);
			_acceptButton.Clicked += OkButtonHandler;
			AddNavigationBarItem(_acceptButton);

			SetContent(grid);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			_listView.ReloadData();

			ValidateAcceptButton();
		}

		private void SceneNameEntryTextChangedHandler(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
		{
			// Changes go straight into the program object on every keystroke, before accept is
			// pressed.
			_program.Name = e.NewTextValue;
		}

		public void ValidateAcceptButton()
		{
			// With no selected targets, accept stays disabled, so a scene cannot be saved empty.
			_acceptButton.IsEnabled = _listView.SelectedTargets.Any();
		}

		private void OkButtonHandler()
		{
			// Clears the edited-scene state and refreshes that scene in the programs tab before
			// saving.
			SceneNavigation.CancelSceneEditing();

			// Each selected row becomes a SceneTarget carrying its brightness and last-program
			// choices. The query is lazy, so it runs when the save call enumerates it.
			var targets = _listView.SelectedItems.Select(vm => new SceneTarget { Target = vm.Target, HasSubmaster = vm.IsBrightnessSelected, LinkedTile = vm.IsLastProgramSelected });
			if (_program.Id == 0) DataService.Instance.SetNewProgram(_program, targets);
			else
			{
				DataService.Instance.SaveScene(_program, targets);
				// Only edits of existing scenes raise OnImportantChanges.
				PassOnControl.OnImportantChanges();
			}

			// Returns to the root page and then switches to tab index 2.
			SelmerelNavigation.Current.PopToRootAsync();
			SelmerelNavigation.Current.ShowTab(2);
		}
	}
}

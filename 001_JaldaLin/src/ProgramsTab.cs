/*
 * Hosts the program grid in a one-cell Grid and runs the tab's toolbar around it. The add button
 * puts the grid into wait-for-position mode and pushes AddProgramPage. The edit button builds an
 * action sheet whose entries depend on how many tiles are selected, and the accept button ends
 * arrange mode. UpdateToolbarButtons derives button visibility from the grid's arrange and wait
 * state, and the grid calls it back when its wait position changes.
 */
namespace JaldaLin
{
    public class ProgramsTab : CoreTab, INavigationDataElement
    {
        private ProgramCarouselTileGrid     _programsView;

        private readonly ToolbarButton      _addButton;
        private readonly ToolbarButton      _editButton;
        private readonly ToolbarButton      _acceptButton;

        private readonly Grid               _layout;

        /// <summary>
        /// Passes on the grid's wait state so code outside the tab can read it.
        /// </summary>
        public bool                         WaitNewItemsPosition => _programsView.WaitNewItemsPosition;


        public ProgramsTab()
        {
            _addButton                      = new ToolbarButton("toolbar_ic_action_new.png");
            _addButton.Clicked              += AddHandler;

            _editButton                     = new ToolbarButton("toolbar_ic_action_edit.png")
            {
                AutomationId                = "programs_edit_button"
            };
            _editButton.Clicked             += EditHandler;

            _acceptButton                   = new ToolbarButton("toolbar_ic_action_accept.png")
            {
                AutomationId                = "programs_accept_button"
            };
            _acceptButton.Clicked           += AcceptHandler;

            _layout                         = new Grid();
            Content                         = _layout;

            ResetLayout();
        }


        private void ResetLayout()
        {
            // The grid gets this tab so it can call UpdateToolbarButtons back.
            _programsView                   = new ProgramCarouselTileGrid(this);
            _layout.Children_Add(_programsView, 0, 0);
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            _programsView.OnAppeared();
            UpdateToolbarButtons();

            // to synchronize the pop-ups appearance with the appearance of the tab
            await Task.Delay(100);

            // Shows the launcher hint when online; otherwise shows the hint for connecting,
            // anchored at the hamburger button.
            if (SystemInfo.Current.IsOnline)
            {
                SelmerelNavigation.Current.ShowHint(Hint.Launcher);
            }
            else
            {
                SelmerelNavigation.Current.ShowHint(Hint.ConnectBridge, HintAnchors.Hamburger);
            }
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _programsView.OnDisappearing();
        }


        public override IEnumerable<SelmerelImageButton> GetToolbarButtons()
        {
            return new ToolbarButton[]
            {
                _addButton,
                _editButton,
                _acceptButton
            };
        }


        /// <summary>
        /// Marks the program as the edited scene and re-renders its tile in the first ProgramsTab
        /// found in navigation, then refreshes the toolbar and banner.
        /// </summary>
        private void StartSceneEditing(IProgram program)
        {
            DataService.Instance.EditedScene    = program;
            SelmerelNavigation.Current.FindFirst<ProgramsTab>()?.RefreshProgram(program);
            UpdateToolbarButtons();
            CoreBanner.Update();
        }


        public void UpdateToolbarButtons()
        {
            // Add and edit show only outside arrange mode and while no new tile waits for a
            // position. Accept shows only in arrange mode, so the two groups never show together.
            var isVisible                       = _programsView.ArrangeMode == false && !_programsView.WaitNewItemsPosition;

            _addButton.IsVisible                = _editButton.IsVisible
                                                  = isVisible;

            _acceptButton.IsVisible             = _programsView.ArrangeMode;
        }


        private void AcceptHandler()
        {
            PassOnControl.OnImportantChanges();
            _programsView.EndArrangeMode();
            UpdateToolbarButtons();
        }


        private async void EditHandler()
        {
            var selectedPrograms                = _programsView.SelectedItems.ToList();
            var selectedProgramsCount           = selectedPrograms.Count;
            var selectedProgram                 = selectedPrograms.FirstOrDefault();
            var sheetTitle                      = selectedProgram?.Name ?? string.Empty;

            // With one selected tile, the sheet is titled with its localized name; with none or
            // several, it uses the generic edit title.
            sheetTitle                          = selectedProgramsCount == 1 ? Localization.Localize(sheetTitle)
                                                                             : Localization.Current.grid_edit;

            var actionSheet                     = SelmerelNavigation.Current.CreateActionSheet()
                                                                                  .SetTitle(sheetTitle)
                                                                                  .AddCancel();
            // With one tile selected, Program and Scene tiles can be renamed, scenes can also be
            // edited, and any tile can be removed. Several selected tiles can only be removed
            // together. With none selected, only the page and arrange entries follow.
            if (selectedProgramsCount == 1)
            {
                if (selectedProgram.FunctionType == ProgramFunction.Program
                    ||
                    selectedProgram.FunctionType == ProgramFunction.Scene)
                {
                    actionSheet.AddItem(Localization.Current.grid_edit_tile, () => EditProgram(selectedProgram));
                }

                if (selectedProgram.FunctionType == ProgramFunction.Scene)
                {
                    actionSheet.AddItem(Localization.Current.program_scene_edit, () => StartSceneEditing(selectedProgram));
                }

                actionSheet.AddItem(Localization.Current.grid_remove_tile, () => RemoveSelectedTiles());
            }
            else if (selectedProgramsCount > 1)
            {
                actionSheet.AddItem(Localization.Current.grid_remove_selected_tiles,
                                    () => RemoveSelectedTiles());
            }

            actionSheet.AddItem(Localization.Current.grid_remove_page,
                                () => _programsView.RemoveCurrentPage());

            actionSheet.AddItem(Localization.Current.grid_insert_page_left,
                                () => _programsView.AddEmptyPage(false));

            actionSheet.AddItem(Localization.Current.grid_insert_page_right,
                                () => _programsView.AddEmptyPage(true));

            // Entering arrange mode from the sheet switches the toolbar to the accept button until
            // AcceptHandler ends the mode.
            actionSheet.AddItem(Localization.Current.grid_arrange_tiles, () =>
            {
                _programsView.ArrangeMode       = true;
                UpdateToolbarButtons();
            });

            await actionSheet.Display();
        }


        private void RemoveSelectedTiles()
        {
            if (DataService.Instance.EditedScene != null &&
                _programsView.SelectedItems.Contains(DataService.Instance.EditedScene))
            {       // remove scene editing when is about to delete just edited scene
                SceneNavigation.CancelSceneEditing();
            }

            _programsView.RemoveSelectedTiles();
        }


        /// <summary>
        /// Renaming starts from the localized current name. Any result other than OK leaves the
        /// program unchanged; otherwise the new text is saved, reported through OnImportantChanges
        /// and the tile is re-rendered.
        /// </summary>
        private async void EditProgram(IProgram program)
        {
            var popup                           = new TextEntryPopup(false, false)
            {
                Title                           = Localization.Current.grid_rename_tile,
                Text                            = Localization.Localize(program.Name)
            };
            var result                          = await SelmerelNavigation.Current.ShowPopup(popup);

            if (result != PopupResult.OK)
            {
                return;
            }

            program.Name                        = popup.Text;
            DataService.Instance.SavePrograms(new[] { program });
            PassOnControl.OnImportantChanges();
            _programsView.RenderItem(program);
        }


        private void AddHandler()
        {
            // Waiting is turned on before the page is pushed, so the grid's GetItems takes the
            // pending program from DataService after the page closes.
            _programsView.WaitNewItemsPosition  = true;
            var popup                           = new AddProgramPage();
            SelmerelNavigation.Current.PushAsync(popup);
        }


        /// <summary>
        /// Ends waiting and reloads the grid; a program the grid already holds is still appended by
        /// GetItems until its tile is added or ResetNewItems runs.
        /// </summary>
        public void SetAutoPositionForNewProgram()
        {
            _programsView.WaitNewItemsPosition  = false;
            _programsView.ReloadData();
        }


        public void RefreshProgram(IProgram program)
        {
            _programsView.RenderItem(program);
        }


        public void ResetNewProgram()
        {
            _programsView.ResetNewItems();
        }


        /// <summary>
        /// A navigation message reloads the grid, which regenerates its pages first.
        /// </summary>
        void INavigationDataElement.OnMessage()
        {
            _programsView.ReloadData();
        }
    }
}

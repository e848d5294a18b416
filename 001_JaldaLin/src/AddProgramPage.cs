/*
 * Builds the page for picking a new tile, with three expandable sections for programs, scenes and
 * functions. Each section holds AddProgramButton tiles over fresh program entities created when
 * the page is constructed. Choosing a program or function tile marks its entity as a tile, hands
 * it to DataService as the pending new program and pops back, where the programs grid takes it
 * through TakeNewProgram. Choosing the scene tile opens a ScenePage for its entity instead.
 */
namespace JaldaLin
{
    public class AddProgramPage : SelmerelPage
    {
        public AddProgramPage()
        {
            Title = Localization.Current.programs_add_program;

            var accordionContainer = new StackLayout
            {
                Padding = new Thickness(SelmerelSizes.Spacing, 10),
                Children =
                {
                    new SelmerelExpander(Localization.Current.programs_add_program, true)
                    {
                        // The program and scene sections start open; the function section starts
                        // collapsed.
                        IsExpanded = true,
                        Content = CreateProgramAccordionTemplate()
                    },
                    new SelmerelExpander(Localization.Current.scenes_add_scene, true)
                    {
                        IsExpanded = true,
                        Content = CreateSceneAccordionTemplate()
                    },
                    new SelmerelExpander(Localization.Current.programs_add_function, true)
                    {
                        IsExpanded = false,
                        Content = CreateFunctionAccordionTemplate()
                    }
                }
            };

            SetScrollContent(accordionContainer);
        }


        private StackLayout CreateProgramAccordionTemplate()
        {
            var tilesContainer                  = new StackLayout
            {
                Padding                         = new Thickness(0, SelmerelSizes.Spacing)
            };

            // The blank program gets default values and the Program function type, so its icon is
            // rendered from a default program.
            var newProgram                      = ProgramEntity.Create();
            newProgram.SetDefaultValues();
            newProgram.FunctionType             = ProgramFunction.Program;
            newProgram.Name                     = Localization.Current.programs_new_program;

            var newProgramTile                  = new AddProgramButton(newProgram)
            {
                Title                           = Localization.Current.programs_static_red_program,
                Description                     = Localization.Current.programs_add_new_description,
                ProgramSelected                 = AddNewProgramTileHandler
            };
            tilesContainer.Children.Add(newProgramTile);

            var capturedLightProgram            = ProgramEntity.Create();
            // Copies the program currently cached by CoreService into a fresh entity, then gives
            // the copy a new UniqueId so it does not carry the cached program's identity.
            DataService.CloneProgramTo(CoreService.Current.GetCachedProgram(), capturedLightProgram);
            capturedLightProgram.UniqueId       = Guid.NewGuid();
            capturedLightProgram.Name           = Localization.Current.programs_new_program;

            var capturedLightTile               = new AddProgramButton(capturedLightProgram)
            {
                Title                           = Localization.Current.programs_add_captured,
                Description                     = Localization.Current.programs_add_captured_description,
                ProgramSelected                 = AddNewProgramTileHandler
            };
            tilesContainer.Children.Add(capturedLightTile);

            return tilesContainer;
        }


        private StackLayout CreateSceneAccordionTemplate()
        {
            var tilesContainer = new StackLayout
            {
                Padding                         = new Thickness(0, SelmerelSizes.Spacing)
            };

            // The scene tile is offered only if at least one L21D target exists; otherwise the
            // section shows a text message in its place.
            if (!DataService.Instance.FindTargets(x => x.Type == TargetTypes.L21D).Any())
            {
                var l21dMessageLabel             = new SelmerelLabel
                {
                    MaxLines                    = 10,
                    Text                        = Localization.Current.scenes_page_create_not_possible
                };
                tilesContainer.Children.Add(l21dMessageLabel);
            }
            else
            {
                var program                     = ProgramEntity.Create();
                program.FunctionType            = ProgramFunction.Scene;
                program.Name                    = Localization.Current.scenes_new_scene_name;

                // The scene tile has a literal title and no description, and uses the scene
                // handler rather than the program handler.
                var newSceneTile                 = new AddProgramButton(program)
                {
                    Title                       = "Scene",
                    ProgramSelected             = AddNewSceneTileHandler
                };
                tilesContainer.Children.Add(newSceneTile);
            }

            return tilesContainer;
        }


        private StackLayout CreateFunctionAccordionTemplate()
        {
            var tilesContainer                  = new StackLayout
            {
                Padding                         = new Thickness(0, SelmerelSizes.Spacing)
            };

            // Function entities get only a function type and no name here; if Name stays null,
            // AddProgramButton titles the icon with GetFunctionName.
            var tapSyncProgram                  = ProgramEntity.Create();
            tapSyncProgram.FunctionType         = ProgramFunction.TapSync;

            var tapSyncTile                     = new AddProgramButton(tapSyncProgram)
            {
                Title                           = Localization.Current.programs_tap_sync,
                Description                     = Localization.Current.programs_tap_sync_description,
                ProgramSelected                 = AddNewProgramTileHandler
            };
            tilesContainer.Children.Add(tapSyncTile);


            var blackoutProgram                 = ProgramEntity.Create();
            blackoutProgram.FunctionType        = ProgramFunction.Blackout;

            var blackoutTile                    = new AddProgramButton(blackoutProgram)
            {
                Title                           = Localization.Current.programs_blackout,
                Description                     = Localization.Current.programs_blackout_description,
                ProgramSelected                 = AddNewProgramTileHandler
            };
            tilesContainer.Children.Add(blackoutTile);

            var strobeFlashProgram              = ProgramEntity.Create();
            strobeFlashProgram.FunctionType     = ProgramFunction.StrobeFlash;
            // The strobe flash entity starts with a preset Strobe value and selective mask;
            // panning a strobe flash tile in the grid adjusts from the program's Strobe value.
            strobeFlashProgram.Strobe           = 220;
            strobeFlashProgram.SelectiveMask    = 0x7FFF7F7F;

            var strobeFlashTile                 = new AddProgramButton(strobeFlashProgram)
            {
                Title                           = Localization.Current.programs_strobe_flash,
                Description                     = Localization.Current.programs_strobe_flash_description,
                ProgramSelected                 = AddNewProgramTileHandler
            };
            tilesContainer.Children.Add(strobeFlashTile);

            return tilesContainer;
        }


        /// <summary>
        /// Scene entities are not marked as tiles or handed to DataService here; the ScenePage
        /// receives the entity instead.
        /// </summary>
        private void AddNewSceneTileHandler(IProgram program)
        {
            var page                            = new ScenePage(program);
            SelmerelNavigation.Current.PushAsync(page);
        }


        /// <summary>
        /// ProgramsTab.AddHandler turned on the grid's wait-for-position mode before pushing this
        /// page. Storing the entity as the new program before popping lets the grid's GetItems take
        /// it and append it as a tile.
        /// </summary>
        private void AddNewProgramTileHandler(IProgram program)
        {
            program.IsTile                      = true;
            DataService.Instance.SetNewProgram(program);
            SelmerelNavigation.Current.PopAsync();
        }
    }
}

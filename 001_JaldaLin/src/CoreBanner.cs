/*
 * Shows a one-line banner above the tabs that describes the current modal task and offers cancel
 * and action buttons. The static Update finds the banner instance through navigation and derives a
 * state from global data and tab visibility in GetBannerState. It then hands that state to
 * SetState, which sets the text and which buttons are shown. The button handlers branch on the
 * stored state, so they act on whatever state the last Update chose. The banner is hidden whenever
 * the state is None.
 */
using System.Diagnostics;

namespace JaldaLin
{
    /// <summary>
    /// There are three columns: the cancel button, the stretching text and the action button.
    /// </summary>
    public class CoreBanner : Microsoft.Maui.Controls.Grid
    {
        public enum States
        {
            None,
            SceneEdit,
            ProgramPositionSelection,
            TargetPositionSelection,
            Blackout,
        }

        private readonly Microsoft.Maui.Controls.Label _text;
        private readonly SelmerelButton _cancelButton;
        private readonly SelmerelButton _rightButton;
        /// <summary>
        /// Holds the last state passed to SetState; both button handlers read it.
        /// </summary>
        private States State { get; set; }

        public CoreBanner()
        {
            IsVisible = false;
            BackgroundColor = SelmerelColors.GrayColor;
            VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start;
            HeightRequest = SelmerelSizes.StandardHeight;
            ColumnSpacing = 0;
            ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection
            {
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Auto },
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star },
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Auto },
            };

            _cancelButton = new SelmerelButton(false)
            {
                Text = Localization.Current.general_cancel,
                Margin = new Microsoft.Maui.Thickness(SelmerelSizes.Spacing, 0),
                Command = new Microsoft.Maui.Controls.Command(CancelButtonHandler)
            };

            _rightButton = new SelmerelButton(false)
            {
                AutomationId = "auto_place_button",
                Text = Localization.Current.general_ok,
                Margin = new Microsoft.Maui.Thickness(SelmerelSizes.Spacing, 0),
                Command = new Microsoft.Maui.Controls.Command(RightButtonHandler)
            };

            _text = new SelmerelLabel
            {
                Margin = new Microsoft.Maui.Thickness(SelmerelSizes.Spacing, 0),
                FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill
            };

            this.Children_Add(_cancelButton, 0, 0);
            this.Children_Add(_text, 1, 0);
            this.Children_Add(_rightButton, 2, 0);

            // The banner starts as None while IsVisible is already false, so this call changes
            // nothing visible.
            SetState(States.None);
        }

        public static void Update()
        {
            // Only the first CoreBanner found is updated; if none is found, the call breaks into
            // the debugger and returns.
            var instance = SelmerelNavigation.Current.FindFirst<CoreBanner>();
            if (instance == null)
            {
                Debugger.Break();
                return;
            }

            var state = GetBannerState();

            instance.SetState(state);
        }

        /// <summary>
        /// States are checked in priority order: an edited scene wins over everything, blackout
        /// counts only while the lights tab is visible, then program placement, then target
        /// placement. For example, editing a scene while the programs tab waits for a position
        /// still gives SceneEdit.
        /// </summary>
        private static States GetBannerState()
        {
            if (DataService.Instance.EditedScene != null)
            {
                return States.SceneEdit;
            }

            if (Blackout.IsActive)
            {
                var lightsTab = SelmerelNavigation.Current.FindFirst<LightsTab>();
                if (lightsTab != null && lightsTab.IsVisible)
                {
                    return States.Blackout;
                }
            }

            var programsTab = SelmerelNavigation.Current.FindFirst<ProgramsTab>();
            if (programsTab != null && programsTab.IsVisible && programsTab.WaitNewItemsPosition)
            {
                return States.ProgramPositionSelection;
            }

            var targetsTab = SelmerelNavigation.Current.FindFirst<TargetsTab>();
            if (targetsTab != null && targetsTab.IsVisible && targetsTab.WaitNewItemsPosition)
            {
                return States.TargetPositionSelection;
            }

            return States.None;
        }

        private void SetState(States state)
        {
            // Visibility changes only on transitions into or out of None; between two non-None
            // states the banner stays shown.
            if (state == States.None && State != States.None)
            {
                IsVisible = false;
            }
            else if (state != States.None && State == States.None)
            {
                IsVisible = true;
            }

            State = state;
            switch (state)
            {
                case States.None:
                    break;

                case States.SceneEdit:
                    // This relies on EditedScene being set, which GetBannerState ensures whenever
                    // Update chooses this state.
                    _text.Text = Localization.Current.scenes_edit_scene + " " + DataService.Instance.EditedScene.Name;
                    _cancelButton.IsVisible = true;
                    _rightButton.Text = Localization.Current.general_ok;
                    _rightButton.IsVisible = true;
                    break;

                case States.ProgramPositionSelection:
                    _text.Text = Localization.Current.programs_select_position_desc;
                    _cancelButton.IsVisible = true;
                    _rightButton.Text = Localization.Current.grid_position_auto_place;
                    _rightButton.IsVisible = true;
                    break;

                case States.TargetPositionSelection:
                    _text.Text = Localization.Current.targets_select_position_desc;
                    // Target placement offers no cancel, only auto-place.
                    _cancelButton.IsVisible = false;
                    _rightButton.Text = Localization.Current.grid_position_auto_place;
                    _rightButton.IsVisible = true;
                    break;

                case States.Blackout:
                    // A null Configurations compares as false, so a missing list and an empty list
                    // both give the single-light text; with 3 configurations the text asks for 3
                    // lights.
                    var hasConfigurations = Blackout.Configurations?.Count > 0;
                    _text.Text = hasConfigurations ? $"Please, select {Blackout.Configurations.Count} lights to configure bunch or configure each lamp separately" : "Please, select light to configure";
                    _cancelButton.IsVisible = false;
                    _rightButton.Text = "Configure";
                    // Here the action button follows Blackout.IsConfigureVisible, unlike the other
                    // states, where it is always shown.
                    _rightButton.IsVisible = Blackout.IsConfigureVisible;
                    break;
            }
        }

        private void CancelButtonHandler()
        {
            // Cancel is shown only in SceneEdit and ProgramPositionSelection, so any state other
            // than SceneEdit is handled here as program placement and resets the new program.
            if (State == States.SceneEdit)
            {
                SceneNavigation.CancelSceneEditing();
                return;
            }

            SelmerelNavigation.Current
                .FindFirst<ProgramsTab>()
                .ResetNewProgram();
        }

        private void RightButtonHandler()
        {
            switch (State)
            {
                case States.None:
                    break;

                case States.SceneEdit:
                    // Confirming a scene edit opens the scene page for the edited scene.
                    var page = new ScenePage(DataService.Instance.EditedScene);
                    SelmerelNavigation.Current.PushAsync(page);
                    break;

                case States.ProgramPositionSelection:
                    SelmerelNavigation.Current
                        .FindFirst<ProgramsTab>()
                        .SetAutoPositionForNewProgram();
                    break;

                case States.TargetPositionSelection:
                    SelmerelNavigation.Current
                        .FindFirst<TargetsTab>()
                        .SetAutoPositionForNewTarget();
                    break;

                case States.Blackout:
                    Blackout.ConfigureSelectedLights();
                    break;
            }
        }
    }
}

/*
 * Edits the lights of a flow set or sync set target. The page shows the lights at the current
 * position and lets the user add lights through a selection page or remove them; flow sets can
 * also step through positions or append new ones. Device changes are queued as BoxCommand objects
 * in _commands and sent in one batch by SendCommands or SendCommands2. While the page is visible,
 * a one-second timer redraws the list on the main thread, and every 60th tick queues a tapping
 * request with a new token and flushes the queue. On disappearing, a stop command carrying the
 * last token is sent before the timer is disposed.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public class SetEditTalkbackPage : BaseTargetEditPage
    {
        const int MAX_SIZE = 128;
        /// <summary>
        /// Static, so tokens keep increasing across all instances of this page; each tapping
        /// request takes the next value.
        /// </summary>
        private static int _nextTappingToken;
        int _position = 0;
        Timer _refreshTimer = null;
        int _refreshCounter = 0;
        /// <summary>
        /// Filled by the Add...Command methods and by RemoveLight, and emptied only when
        /// SendCommands or SendCommands2 copies and clears it.
        /// </summary>
        List<BoxCommand> _commands = new List<BoxCommand>();
        /// <summary>
        /// Token of the most recent tapping request, which TappingStop sends back.
        /// </summary>
        int _tappingToken = 0;

        readonly SelmerelImageButton _testButton;

        readonly LightSelectionListView _lightsView;
        readonly SetPositionView _positionView;

        public SetEditTalkbackPage(ITarget target) : base(target)
        {
            Title = IsFlow ? Title = Localization.Current.targets_name_flow_set : Localization.Current.targets_name_sync_set;
            if (target.IsSoloSet)
            {
                Header.NameMaxLength = 44;
            }

            _testButton = new ToolbarButton("toolbar_icon_test_pattern.png", false)
            {
                HorizontalOptions = LayoutOptions.End,
            };
            _testButton.Clicked += () =>
            {
                SetCommon.Test(_target);
            };
            AddNavigationBarItem(_testButton);

            AddLightsButton addLightButton = new AddLightsButton()
            {
                AutomationId = "add_lights_button",
                BackgroundColor = SelmerelColors.DarkGrayColor,
                HeightRequest = 60
            };
            addLightButton.Clicked += SelectLightsForCurrentPosition;

            _lightsView = new LightSelectionListView();
            _lightsView.LightSelected += RemoveLight;
            _lightsView.Footer = addLightButton;
            _lightsView.SetIdentifyHandler += LightSetIdentifyHandler;

            SelmerelLabel setTypeLabel = new SelmerelLabel()
            {
                Text = Localization.Current.targets_edit_sync_set_headline,
                BackgroundColor = SelmerelColors.DarkGrayColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };

            _positionView = new SetPositionView();

            Grid grid = new Grid
            {
                RowSpacing = 8,
                Padding = new Thickness(8),
                RowDefinitions =
                {
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                },
            };
            grid.Children_Add(Header, 0, 0);
            // Only flow sets have positions to navigate, so sync sets show a fixed headline in the
            // same row instead.
            grid.Children_Add(IsFlow ? _positionView : setTypeLabel, 0, 1);
            grid.Children_Add(_lightsView, 0, 2);
            SetContent(grid);

            _positionView.Prev.Clicked += PreviousPositionHandler;
            _positionView.Next.Clicked += NextPositionHandler;
            _positionView.Add.Clicked += AddPositionHandler;

            // If the set size is 0, SetPosition ignores this call and the position text keeps its
            // "--" placeholder.
            SetPosition(0);
        }

        // ---

        private void LightSetIdentifyHandler(LightCellViewModelBase vm)
        {
            // The new state comes from the tapped light but is applied to every listed light, so
            // they all toggle together.
            bool on = !vm.Light.IsIdentifyActive;
            LightIdentifyHelper.SetIdentifyForLights(_lightsView.Source.Select(l => l.Light), on);
            foreach (LightCellViewModelBase lightCellViewModel in _lightsView.Source)
            {
                lightCellViewModel.Update();
            }
        }

        // ---

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CoreService.Current.HighPriority = true;

            // The timer is created without a due time. Refresh must come after it, because Refresh
            // calls Change on the timer to make it tick at once and then every second.
            _refreshTimer = new Timer(OnRefresh);
            Refresh();
        }

        protected override void OnDisappearing()
        {
            // Sent while _tappingToken still holds the token of the last request, before the timer
            // that could issue a new one is disposed.
            TappingStop();

            CoreService.Current.HighPriority = false;
            _refreshTimer?.Dispose();
            _refreshTimer = null;
            LightIdentifyHelper.ClearLights();
            base.OnDisappearing();
        }

        void Refresh(int refreshCounter = 0)
        {
            // The counter decides when the next tapping request goes out. With 0 it goes out on
            // the immediate tick. With 5, the first tick sees 5 and the request waits until the
            // counter reaches 60, 55 ticks later. With 55 it comes 5 ticks later.
            _refreshCounter = refreshCounter;
            _refreshTimer.Change(0, 1000);
        }

        void OnRefresh(object? state)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // _position is read inside the main-thread callback, so a position change made
                // between ticks appears on the next tick.
                var lights = DataService.Instance.GetLightsForTarget(_target, _position).ToList();
                _testButton.IsEnabled = DataService.Instance.AnyLightsForTarget(_target);
                _lightsView.RefreshLights(lights);

                // Lights are redrawn every tick, but the tapping request is resent only every 60
                // ticks, first on tick 0; on the main thread, where the page's other commands are
                // added to the same list.
                if ((_refreshCounter++ % 60) == 0)
                {
                    AddTappingRequestCommand();
                    SendCommands();
                }
            });
        }

        // ---

        private string TappingMessage
        {
            get
            {
                // For address 3, position index 0 and size 4, the flow text is "ADD TO SET 3 AT 1
                // of 4 ?", which is 24 characters; positions are shown 1-based.
                string message = IsFlow 
                    ? $"ADD TO SET {_target.SetAddress} AT {_position + 1} of {_target.SetSize} ?"
                    : $"ADD TO SET {_target.SetAddress} ?";

                // Longer texts are cut to their first 30 characters.
                if (message.Length > 30)
                {
                    Debugger.Break();
                    message = message.Substring(0, 30);
                }
                return message;
            }
        }

        private void AddAdjustSetCommand()
        {
            int addr = _target.SetAddress;
            int size = _target.SetSize;

            // Sent with no target, and only queued here; it goes out with the next flush, such as
            // the tapping tick after ChangePosition resets the counter.
            BoxCommand command = new BoxCommand { IsNoTargetCommand = true };

            // Address as two hex digits followed by size as four: address 3 and size 4 give
            // "030004".
            string param = $"{addr:X2}{size:X4}";
            command.AddParam(605, param);
            _commands.Add(command);
        }

        private void AddTappingRequestCommand()
        {
            // the token must be changed no matter if the command is executed or not
            _tappingToken = _nextTappingToken++;

            int setAddress = _target.SetAddress;
            int setSize = _target.SetSize;
            // Carried 1-based, matching the position shown in TappingMessage.
            int position = _position + 1;
            int totalNumber = 1;
            int timeout = 0;
            string message = TappingMessage;

            ITarget wildcardTarget = TargetFactory.GetTarget(1, message);

            BoxCommand command = new BoxCommand();
            command.AddTarget(wildcardTarget);

            // Fields are fixed-width hex: address 3, size 4, position 1, total 1 and timeout 0
            // give "03" "00000004" "00000001" "01" "00", that is "0300000004000000010100".
            string param = $"{setAddress:X2}{setSize:X8}{position:X8}{totalNumber:X2}{timeout:X2}";
            command.AddParam(608, param);
            _commands.Add(command);
        }

        // ---

        private void SendCommands()
        {
            // Copying before Clear leaves the queue empty for commands added while the batch is
            // being sent.
            var commands = new List<BoxCommand>(_commands);
            _commands.Clear();
            CoreService.Current.SendCommandsBatch(commands);
        }

        private async void SendCommands2()
        {
            // Same hand-off as SendCommands, but the batch goes through MultiUuidSenderAsync and
            // is awaited.
            var commands = new List<BoxCommand>(_commands);
            _commands.Clear();
            await MultiUuidSenderAsync.SendCommands(commands);
        }

        void TappingStop()
        {
            int timeout = 0;
            int wildcardToken = _tappingToken;
            string message = TappingMessage;

            // Timeout, token and the constant 1 as hex fields, followed by the plain message text;
            // for token 5 this starts "00" "00000005" "01".
            string s = $"{timeout:X2}{wildcardToken:X8}{1:X2}{message}";

            BoxCommand c = new BoxCommand { IsNoTargetCommand = true };
            c.AddParam(604, s);

            CoreService.Current.SendCommand(c, true);
        }

        // ---

        private async void RemoveLight(LightCellViewModelBase vm)
        {
            ILight light = vm.Light;

            if (!await SelmerelNavigation.Current.CreateAlert()
                .SetTitle(light.Name)
                .SetMessage(Localization.Current.targets_edit_option_remove_light)
                .DisplayConfirmation())
            {
                return;
            }

            // Delays the next tapping request by 55 ticks. If the light's slot is found, the
            // ChangePosition call at the end of RemoveLight replaces this counter with 55.
            Refresh(5);

            RemoveLight(light);
        }

        private async void RemoveLight(ILight lightToRemove, bool removePosition = false)
        {
            int newPosition = _position;

            int address = _target.SetAddress;
            int size = _target.SetSize;
            // A negative slot means the light is not in this set, so nothing is queued or sent.
            int index = SetHelper.GetSlot(lightToRemove, address);
            if (index < 0)
            {
                return;
            }

            // remove the desired light
            BoxCommand c = new BoxCommand();
            c = SetHelper.CreateSetupSetsCommand(lightToRemove, index, 0, 0, -1, false);
            _commands.Add(c);

            if ((size > 2) & removePosition)
            {
                var lightsAtPosition = DataService.Instance.GetLightsForTarget(_target, _position).Where(l => !l.Uuid.Equals(lightToRemove.Uuid)).ToList();

                // The position is removed only if no other light, compared by Uuid, remains there
                // and the user confirms.
                removePosition = !lightsAtPosition.Any();
                if (removePosition)
                {
                    removePosition = await SelmerelNavigation.Current.DisplayConfirmationAlert(LocalizationTodo.target_edit_remove_flow_set_position_confirmation);
                }

                if (removePosition)
                {
                    // shift down all lights in position higher than this. 
                    for (int a = _position + 1; a < size; a++)
                    {
                        foreach (ILight light in DataService.Instance.GetLightsForTarget(_target, a).ToList())
                        {
                            c = SetHelper.CreateSetupSetsCommand(light, address, size, a - 1, true);
                            _commands.Add(c);
                        }
                    }

                    // Position 0 stays 0; any other position moves to the one before it, because
                    // the set has shrunk.
                    newPosition = _position == 0 ? 0 : (_position - 1);

                    // The size drops before AddAdjustSetCommand reads it, so the adjust command
                    // carries the new size and is queued after the move commands.
                    _target.SetSize = _target.SetSize - 1;
                    AddAdjustSetCommand();
                }
            }

            // Not awaited, so ChangePosition runs while the batch may still be sending.
            SendCommands2();
            // A counter of 55 brings the next tapping request 5 ticks later.
            ChangePosition(newPosition, 55);
        }

        private async void SelectLightsForCurrentPosition()
        {
            var setLightSelectionPage = new SetLightSelectionPage(_target.SetAddress);
            // The handler reads _position when the selection finishes, not when the page was
            // opened.
            setLightSelectionPage.Finished += lights =>
            {
                SetLightsForPosition(_position, lights);
            };
            await SelmerelNavigation.Current.PushAsync(setLightSelectionPage);
        }

        async void SetLightsForPosition(int position, IEnumerable<ILight> lights)
        {
            SetHelper.CleanLights(lights, _target.SetAddress);

            // If the user declines the warning, the selection page stays open and nothing is sent.
            if (!await SetCommon.CheckLights(lights))
            {
                return;
            }

            await MultiUuidSenderAsync.SendCommands(SetHelper.CreateSetupSetsCommands(lights, _target.SetAddress, _target.SetSize, position));
            // The selection page is popped only after the setup commands have been sent.
            await SelmerelNavigation.Current.PopAsync();
        }

        // ---

        private async void AddPositionHandler()
        {
            // how many positions can we still add?
            int free = (MAX_SIZE - _target.SetSize);

            var popup = new AddFlowSetPositionsPopup(free) { };
            if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK)
            {
                return;
            }

            int add = popup.Value;
            if (add <= 0)
            {
                Debugger.Break();
                return;
            }

            // A total past the limit is clamped, so the size never exceeds MAX_SIZE.
            if ((_target.SetSize + add) > MAX_SIZE)
            {
                Debugger.Break();
                _target.SetSize = MAX_SIZE;
            }
            else
            {
                _target.SetSize += add;
            }

            // Adding is disabled once 128 positions exist.
            _positionView.Add.IsEnabled = _target.SetSize < MAX_SIZE;
            // Only queued here. ChangePosition below resets the counter to 0, so the adjust
            // command goes out with the tapping request on the immediate tick.
            AddAdjustSetCommand();

            // Jumps to the new last position, where SetPosition shows Add instead of Next.
            ChangePosition(_target.SetSize - 1);
        }

        private void PreviousPositionHandler()
        {
            // Out-of-range positions are ignored by SetPosition, but ChangePosition still restarts
            // the timer.
            ChangePosition(_position - 1);
        }

        private void NextPositionHandler()
        {
            ChangePosition(_position + 1);
        }

        private void ChangePosition(int newPosition, int counter = 0)
        {
            SetPosition(newPosition);
            // Runs whether or not SetPosition accepted the position, restarting the timer with the
            // given counter.
            Refresh(counter);
        }

        private void SetPosition(int newPosition)
        {
            // Positions outside 0 to SetSize - 1 leave the page unchanged.
            if (newPosition < 0)
            {
                return;
            }
            if (newPosition >= _target.SetSize)
            {
                return;
            }

            _position = newPosition;
            // _position is zero-based; the label shows it 1-based, together with the set size.
            _positionView.Text.Text = SetCommon.FormatFlowSetLightsInPositionString(_target.SetSize, _position + 1);
            _positionView.Prev.IsEnabled = _position > 0;

            // Add and Next share a grid cell in SetPositionView, so exactly one of them is
            // visible: Add on the last position and Next on any other.
            bool lastPosition = ((_position + 1) == _target.SetSize);
            _positionView.Add.IsVisible = lastPosition;
            _positionView.Next.IsVisible = !lastPosition;
        }

        // ---

        async Task OnClose()
        {
            // Only an existing solo set whose header name has changed is renamed, and the new name
            // goes to the set's light, found by LightUuid.
            if (_target.Id == 0)
            {
                return;
            }

            string name = Header.Name;
            if (name.Equals(_target.Name))
            {
                return;
            }

            if (!_target.IsSoloSet)
            {
                return;
            }

            var light = DataService.Instance.FindLights(l => l.Uuid.Equals(_target.LightUuid)).FirstOrDefault();
            if (light == null)
            {
                Debugger.Break();
                return;
            }

            await LightChangeNameHelper.Run(light, name);
        }

        protected override async void OnNavigatingBack()
        {
            // The rename finishes before the base navigation runs.
            await OnClose();
            base.OnNavigatingBack();
        }
    }
}

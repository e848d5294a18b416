/*
 * Lets the user edit a light's fixture number and name, lock the name with a master PIN or unlock
 * it, and sends the chosen changes as LightChangeNameItem lists through LightChangeNameHelper. The
 * constructor clears the light's main-name state and builds every row once. Refresh then sets
 * visibility and fills the fields from the light, and runs again after the lock, unlock and delete
 * actions and when Ack17Helper reports. For a light with a temporary name, Ack17Helper polls the
 * light every second while the popup is shown, until its main name arrives and the name rows can
 * be displayed. OK compares the entries with the values Refresh last wrote and sends only what
 * changed.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class LightChangeNamePopup : SelmerelPopup
    {
        /// <summary>
        /// Two-column row: the left view fills the remaining width, and the right view (a button)
        /// gets a square cell that is StandardHeight wide and tall.
        /// </summary>
        class Row : Grid
        {
            public Row(View left, View right)
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition() { Width = GridLength.Star },
                    new ColumnDefinition() { Width = SelmerelSizes.StandardHeight }
                };
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition() { Height = SelmerelSizes.StandardHeight }
                };
                this.Children_Add(left, 0, 0);
                this.Children_Add(right, 1, 0);
            }
        }

        /// <summary>
        /// Label centred vertically so it lines up with the entries and buttons in the rows.
        /// </summary>
        private class NameLabel : SelmerelLabel
        {
            public NameLabel()
            {
                VerticalOptions = LayoutOptions.Center;
            }
        }

        const string TAG = "LightChangeName/LightChangeNamePopup";

        private readonly ILight _light;
        private readonly bool _fixtureNumberSupported;
        private readonly NameLabel _fixtureNumberLabel;
        private readonly LightNameEntry _fixtureNumberEntry;
        /// <summary>
        /// Fixture number text last written by Refresh; OkHandler compares the entry with it to
        /// detect an edit.
        /// </summary>
        private string _fixtureNumberOriginal;
        private readonly SelmerelImageButton _deleteFixtureNumberButton;
        private readonly Row _fixtureNumberRow;
        private readonly NameLabel _labelForMainName;
        private readonly NameLabel _mainNameLabel;
        private readonly SelmerelImageButton _unlockButton;
        private readonly Row _mainNameRow;
        private readonly ActivityIndicator _mainNameActivity;
        private readonly NameLabel _labelForName;
        private readonly LightNameEntry _nameEntry;
        /// <summary>
        /// Name text last written by Refresh into the editable entry; OkHandler compares against
        /// it, but only while the light's name is unlocked.
        /// </summary>
        private string _nameOriginal;
        private readonly SelmerelImageButton _lockButton;
        private readonly Row _nameRow;
        private readonly NameLabel _masterPinLabel;
        private readonly SelmerelLongEntry _masterPinEntry;
        /// <summary>
        /// Main-name poll for temporary-name lights, started and stopped with the page's visibility
        /// and around SendCommand.
        /// </summary>
        private readonly Ack17Helper _ack17;

        public LightChangeNamePopup(ILight light)
        {
            _light = light;
            // Cleared so that, for a temporary-name light, Refresh shows the spinner instead of an
            // old main name until Ack17Helper sees MainNameReceived set again.
            _light.MainName = null;
            _light.MainNameReceived = false;

            _fixtureNumberSupported = LightChangeNameItem.FixtureNumberSupported(_light);
            Logger.Info(TAG, $"_fixtureNumberSupported:{_fixtureNumberSupported}");

            Title = Localization.Current.lights_change_name_header;

            var label = new NameLabel()
            {
                Text = Localization.Current.lights_change_name_text,
                HorizontalTextAlignment = TextAlignment.Center
            };

            _fixtureNumberLabel = new NameLabel()
            {
                Text = Localization.Current.todo_fixture_number
            };
            _fixtureNumberEntry = new LightNameEntry();
            _fixtureNumberEntry.Focused += this.FocusedHandler;
            _fixtureNumberEntry.Unfocused += this.UnfocusedHandler;
            _deleteFixtureNumberButton = new SelmerelImageButton("ic_action_discard.png", false, false);
            _deleteFixtureNumberButton.Clicked += DeleteFixtureNumberButtonClickedHandler;
            _fixtureNumberRow = new Row(_fixtureNumberEntry, _deleteFixtureNumberButton);

            _labelForMainName = new NameLabel()
            {
                Text = Localization.Current.todo_locked_name
            };
            _mainNameLabel = new NameLabel();
            _unlockButton = new SelmerelImageButton("ic_action_secure.png", false, false);
            // Shown selected; this button is only visible while the light's name is locked.
            _unlockButton.IsSelected = true;
            _unlockButton.Clicked += UnlockButtonClickedHandler;
            _mainNameRow = new Row(_mainNameLabel, _unlockButton);

            _mainNameActivity = new ActivityIndicator()
            {
                Color = Colors.Silver,
                IsRunning = true,
            };

            _labelForName = new NameLabel()
            {
                Text = Localization.Current.todo_name
            };
            _nameEntry = new LightNameEntry();
            _nameEntry.Focused += this.FocusedHandler;
            _nameEntry.Unfocused += this.UnfocusedHandler;
            _lockButton = new SelmerelImageButton("ic_action_secure.png", false, false);
            _lockButton.Clicked += LockButtonClickedHandler;
            _nameRow = new Row(_nameEntry, _lockButton);

            _masterPinLabel = new NameLabel()
            {
                Text = Localization.Current.lights_current_master_pin+":"
            };
            _masterPinEntry = new SelmerelLongEntry(1, 99999999, 1, null);

            // Every child is added once in this order; Refresh shows or hides them instead of
            // rebuilding the layout.
            var content = new StackLayout();
            content.Children.Add(label);
            content.Children.Add(_fixtureNumberLabel);
            content.Children.Add(_fixtureNumberRow);
            content.Children.Add(_labelForMainName);
            content.Children.Add(_mainNameActivity);
            content.Children.Add(_mainNameRow);
            content.Children.Add(_labelForName);
            content.Children.Add(_nameRow);
            content.Children.Add(_masterPinLabel);
            content.Children.Add(_masterPinEntry);
            Content = content;

            this.AddButton(Localization.Current.general_cancel, CancelHandler);
            this.AddButton(Localization.Current.general_ok, OkHandler);

            _ack17 = new Ack17Helper(this);

            // Fills the fields before the popup first appears; polling starts only in OnAppearing.
            Refresh();
        }

        /// <summary>
        /// Both entries forward their focus changes so the base popup can react to the on-screen
        /// keyboard.
        /// </summary>
        private void UnfocusedHandler(object sender, FocusEventArgs e)
        {
            this.OnKeyboardHide();
        }

        private void FocusedHandler(object sender, FocusEventArgs e)
        {
            this.OnKeyboardShow();
        }

        protected override void OnAppearing()
        {
            // Polling runs only while the popup is visible, and only for temporary-name lights
            // (see StartAck17).
            this.StartAck17();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Ends editing and stops polling, which also clears the CoreService high-priority flag
            // that Ack17Helper.Start set.
            this.EndEditing();
            this.StopAck17();

            base.OnDisappearing();
        }

        void OnAck17()
        {
            // Called from the timer's thread, so Refresh is posted to the main thread where the
            // views can be changed.
            MainThread.BeginInvokeOnMainThread(() => this.Refresh());
        }

        /// <summary>
        /// Derives every view's visibility and text from the light's current state. Example: a
        /// temporary-name light whose Name is "12" and whose main name has not arrived shows "12"
        /// in the fixture number entry with its delete button and the spinner, and shows neither
        /// name row.
        /// </summary>
        private void Refresh()
        {
            var nameIsLocked = _light.NameIsLocked;
            if (nameIsLocked)
            {
                // A locked light cannot be locked again, so the lock toggle is cleared; the master
                // PIN field below follows this toggle.
                _lockButton.IsSelected = false;
            }
            bool masterPinButtonIsEnabled = _lockButton.IsSelected;

            var mainNameReceived = _light.MainNameReceived;
            var isTemporaryName = _light.IsTemporaryName;
            // Without fixture-number support the temporary flag is ignored, and the light's Name
            // is shown as its regular name.
            if (isTemporaryName && !_fixtureNumberSupported)
            {
                isTemporaryName = false;
                System.Diagnostics.Debugger.Break();
            }

            _fixtureNumberLabel.IsVisible = _fixtureNumberRow.IsVisible = _fixtureNumberSupported;
            _deleteFixtureNumberButton.IsVisible = isTemporaryName;

            bool nameIsVisible = false;
            // A temporary-name light shows its name rows only after its main name has arrived;
            // until then the spinner takes their place.
            if (isTemporaryName)
            {
                nameIsVisible = mainNameReceived;
            }
            else
            {
                nameIsVisible = true;
            }
            _mainNameActivity.IsVisible = !nameIsVisible;
            // A locked name appears as read-only text with the unlock button; an unlocked name
            // appears as an editable entry with the lock button.
            _labelForMainName.IsVisible = _mainNameRow.IsVisible = nameIsVisible && nameIsLocked;
            _labelForName.IsVisible = _nameRow.IsVisible = nameIsVisible && !nameIsLocked;

            _masterPinLabel.IsVisible = _masterPinEntry.IsVisible = masterPinButtonIsEnabled;

            var fixtureNumberText = "";
            var nameText = "";
            // For a temporary-name light, Name holds the fixture number and the real name is
            // MainName.
            if (isTemporaryName)
            {
                fixtureNumberText = _light.Name ?? "";
                nameText = mainNameReceived ? _light.MainName : "";
            }
            else
            {
                nameText = _light.Name;
            }
            // Entries and originals are reset together, so text typed before a Refresh is lost
            // unless the caller saves and restores it, as LockButtonClickedHandler does.
            _fixtureNumberOriginal = _fixtureNumberEntry.Text = fixtureNumberText;
            if (nameIsLocked)
            {
                _mainNameLabel.Text = nameText;
            }
            else
            {
                // While locked, _nameOriginal keeps its previous value; OkHandler ignores the name
                // entry in that case.
                _nameOriginal = _nameEntry.Text = nameText;
            }
        }

        /// <summary>
        /// Toggles whether OK will lock the name, which also shows or hides the master PIN field
        /// through Refresh. Refresh rewrites the entries from the light, so the typed text is saved
        /// first and put back afterwards; the originals stay at the light's values, so the restored
        /// text still counts as a change on OK.
        /// </summary>
        void LockButtonClickedHandler()
        {
            _lockButton.IsSelected = !_lockButton.IsSelected;
            var typedFixtureNumber = _fixtureNumberEntry.Text;
            var typedName = _nameEntry.Text;
            this.Refresh();
            _fixtureNumberEntry.Text = typedFixtureNumber;
            // When the name is locked, Refresh writes only the label, so the name entry needs no
            // restore.
            if (!_light.NameIsLocked)
            {
                _nameEntry.Text = typedName;
            }
        }

        /// <summary>
        /// Asks for the master PIN in a separate popup, then sends an unlock item that keeps the
        /// current name and has the fixture flag off.
        /// </summary>
        async void UnlockButtonClickedHandler()
        {
            var popup = new LongValueEntryPopup(null)
            {
                Title = Localization.Current.todo_unlock_locked_name,
                Message = Localization.Current.todo_enter_masterpin_unlock_name
            };

            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK) return;

            // Without its main name, the name to keep is unknown for a temporary-name light, so
            // nothing is sent.
            if (!_light.MainNameReceived && _light.IsTemporaryName)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            var masterPin = popup.Result;
            // A temporary-name light's real name is MainName; otherwise Name is the name itself.
            var name = (_light.MainNameReceived && _light.IsTemporaryName) ? _light.MainName : _light.Name;
            if (name == null)
            {
                await SelmerelNavigation.Current.DisplayAlert(Localization.Current.general_failed);
                return;
            }

            var item = new LightChangeNameItem(_light, name!, false, false, masterPin);
            await SendCommand([item]);
            // On success SendCommand has already closed the popup; on failure this redraws the
            // fields from the light's state.
            this.Refresh();
        }

        /// <summary>
        /// Sends an empty fixture number with the fixture flag set; LightChangeNameWorker treats
        /// this as done once the light no longer reports a temporary name.
        /// </summary>
        async void DeleteFixtureNumberButtonClickedHandler()
        {
            // Dropping focus first ends editing and, through UnfocusedHandler, hides the keyboard
            // before the request runs.
            _fixtureNumberEntry.Unfocus();

            var item = new LightChangeNameItem(_light, "", true, false, 0);
            await SendCommand([item]);
            this.Refresh();
        }

        void EndEditing()
        {
            _fixtureNumberEntry.EndEditing();
            _nameEntry.EndEditing();
            _masterPinEntry.EndEditing();
        }

        void CancelHandler(object sender, EventArgs e)
        {
            this.PopupResult = PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        /// <summary>
        /// Builds at most two change items, the fixture number first and then the name and lock
        /// state. If nothing differs from what Refresh loaded, it closes with Cancel instead.
        /// </summary>
        void OkHandler(object sender, EventArgs e)
        {
            this.EndEditing();
            // Completes the PIN entry before its Value is read for the name item.
            _masterPinEntry.OnCompleted();

            var lockButtonIsSelected = _lockButton.IsSelected;

            // Locking counts as a change only for an unlocked light, and the name entry is only
            // compared when unlocked, because a locked name is not edited here.
            var lockStatusChanged = !_light.NameIsLocked && lockButtonIsSelected;
            var fixtureNumberChanged = !_fixtureNumberEntry.Text.Equals(_fixtureNumberOriginal);
            var nameChanged = !_light.NameIsLocked && !_nameEntry.Text.Equals(_nameOriginal);
            // if nothing has changed, we are done
            if (!lockStatusChanged && !fixtureNumberChanged && !nameChanged)
            {
                this.PopupResult = PopupResult.Cancel;
                SelmerelNavigation.Current.ClosePopup(this);
                return;
            }

            var items = new List<LightChangeNameItem>();

            // Example: the user types "7–3" with an en dash as the fixture number; ClearName turns
            // it into "7-3", and one fixture item carrying that text is queued.
            if (fixtureNumberChanged)
            {
                var enteredName = ClearName(_fixtureNumberEntry.Text);
                var item = new LightChangeNameItem(_light, enteredName, true, true, 0);
                items.Add(item);
            }

            if (lockStatusChanged || nameChanged)
            {
                var enteredName = ClearName(_nameEntry.Text);
                var masterPin = _masterPinEntry.Value;
                // A PIN is sent only when locking; otherwise it is forced to 0.
                if (!lockButtonIsSelected && masterPin != 0L)
                {
                    System.Diagnostics.Debugger.Break();
                    masterPin = 0;
                }
                var item = new LightChangeNameItem(_light, enteredName, false, lockButtonIsSelected, masterPin);
                items.Add(item);
            }

            // Not awaited: SendCommand closes the popup on success, and on failure it restarts
            // polling and leaves the popup open.
            _ = this.SendCommand(items.ToArray());
        }

        /// <summary>
        /// Replaces en dashes and em dashes with plain hyphens and leaves other characters as they
        /// are. The cleaned text is what LightChangeNameWorker later compares with the light's
        /// reported name.
        /// </summary>
        string ClearName(string name)
        {
            if (name.Contains('–') || name.Contains('—'))
            {
                name = name.Replace('–', '-');
                name = name.Replace('—', '-');
            }
            return name;
        }

        /// <summary>
        /// Polling is paused while the change items run; on failure the popup stays open and
        /// polling resumes for temporary-name lights.
        /// </summary>
        async Task SendCommand(LightChangeNameItem[] items)
        {
            this.StopAck17();

            var success = await LightChangeNameHelper.Run(items, false);
            if (success)
            {
                this.PopupResult = PopupResult.OK;
                SelmerelNavigation.Current.ClosePopup(this);
                return;
            }
            else
            {
                this.StartAck17();
            }
        }

        /// <summary>
        /// Only temporary-name lights need the main-name poll.
        /// </summary>
        private void StartAck17()
        {
            if (_light.IsTemporaryName)
            {
                _ack17.Start();
            }
        }

        private void StopAck17()
        {
            _ack17.Stop();
        }

        /// <summary>
        /// Polls the light once a second on a timer thread until its MainNameReceived flag is set,
        /// then asks the popup to refresh. Start and Stop also set and clear the CoreService
        /// HighPriority flag.
        /// </summary>
        private class Ack17Helper
        {
            const string TAG = "LightChangeName/Ack17Helper";

            private readonly System.Threading.Timer _timer;
            private int _count;
            private readonly LightChangeNamePopup _parent;

            public Ack17Helper(LightChangeNamePopup parent)
            {
                _parent = parent;
                // Created with due time and period -1, so it does not fire until StartTimer arms
                // it.
                _timer = new System.Threading.Timer(this.TimerHandler, null, -1, -1);
            }

            public void Start()
            {
                Logger.Info(TAG);
                CoreService.Current.HighPriority = true;
                this.StartTimer();
            }

            public void Stop()
            {
                Logger.Info(TAG);
                CoreService.Current.HighPriority = false;
                this.StopTimer();
            }

            void StartTimer()
            {
                Logger.Info(TAG);
                // Arms a single tick 1000 ms ahead with no period; TimerHandler rearms it after
                // each tick that finds no main name.
                SystemThreadingTimerExtensions.Change(_timer, 1000, -1);
            }

            void StopTimer()
            {
                Logger.Info(TAG);
                _timer.Stop();
            }


            void TimerHandler(object state)
            {
                Logger.Info(TAG, $"_count:{_count}");
                var light = _parent._light;

                _count++;
                // In simulation, from the fourth tick on, a locked light is given a made-up main
                // name (its Name plus "_locked") and polling ends.
                if (BridgeData.Current.IsSimulation() && _count > 3)
                {// just for simulation
                    if (light.NameIsLocked)
                    {
                        light.MainNameReceived = true;
                        light.MainName = light.Name + "_locked";
                    }
                    OnFinished();
                    return;
                }

                // Once the light reports its main name, polling stops because the timer is not
                // rearmed.
                if (light.MainNameReceived)
                {
                    OnFinished();
                    return;
                }

                var target = TargetFactory.Create(light.Uuid);
                var cmd = new BoxCommand();
                cmd.AddTarget(target);
                // Asks the light again. The value 17 is formatted as the two hex digits "11", the
                // same value LightChangeNameWorker sends in its second resend command.
                cmd.AddParam(603, $"{17:X2}");
                CoreService.Current.SendCommand(cmd);
                this.StartTimer();
            }

            void OnFinished()
            {
                Logger.Info(TAG);
                _parent.OnAck17();
            }
        }
    }
}

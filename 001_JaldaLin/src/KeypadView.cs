/*
 * Keypad input control with a display label, three auxiliary buttons and one button per keypad
 * token, four tokens to a row. Every press goes through ButtonClickedHandler. It may first ask the
 * user for a name or a target, then feeds the token into the shared Input. On ENTER it compiles
 * and executes the command, then clears the input. Refresh re-validates the Input against the pad
 * and redraws the label after each press.
 */
using System;
using System.Threading.Tasks;
using JaldaLin.Keypad;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class KeypadView : Grid
    {
        private readonly Keypad<KeypadButton> _pad;
        private readonly SelmerelLabel _inputLabel;
        private readonly Input _input;

        public KeypadView()
        {
            _pad = new Keypad<KeypadButton>();
            Padding = new Thickness(0, 0, 0, SelmerelSizes.StandardHeight);

            // Four equal columns, which match the four-per-row token layout below.
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
            };

            // Row 0 holds the input label and row 1 the auxiliary buttons; token rows start at row
            // 2.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = SelmerelSizes.StandardHeight * 2 },
                new RowDefinition { Height = GridLength.Auto }
            };

            _inputLabel = new SelmerelLabel();
            Grid.SetColumnSpan(_inputLabel, 4);
            this.Children_Add(_inputLabel, 0, 0);

            var whereAgents = new SelmerelButton()
            {
                FontSize = SelmerelSizes.Micro,
                Text = "<magic wand>"
            };
            var highlight = new SelmerelButton()
            {
                FontSize = SelmerelSizes.Micro,
                Text = "<highlight>"
            };
            var highlightClear = new SelmerelButton()
            {
                FontSize = SelmerelSizes.Micro,
                Text = "<highlight strikethrough>"
            };

            this.Children_Add(whereAgents, 0, 1);
            this.Children_Add(highlight, 1, 1);
            this.Children_Add(highlightClear, 2, 1);

            _input = new Input();

            var col = 0;
            var row = 2;
            var i = 0;
            foreach (var button in _pad.Tokens)
            {
                // Each token value is expected to be a KeypadButton. The click handler reads the
                // token back through IKeypadButton.
                var kb = button.Value as KeypadButton;
                kb!.Clicked += ButtonClickedHandler;
                this.Children_Add(kb, col, row);
                // After every fourth button, layout wraps to column 0 of the next row and a row
                // definition 1.5 times the standard height is appended. Example: indexes 0–3 fill
                // row 2 and index 4 starts row 3.
                if ((i + 1) % 4 == 0)
                {
                    col = 0;
                    row++;
                    RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight * 1.5 });
                }
                else
                {
                    col++;
                }
                i++;
            }
            // Validates and displays the input once, before any press.
            Refresh();
        }

        private void Refresh()
        {
            KeypadInput.Validate(_pad, _input);
            _inputLabel.Text = _input.Show();
        }

        private async void ButtonClickedHandler(object? sender, EventArgs e)
        {
            var button = sender as IKeypadButton;
            Token token = button!.Token;
            string? result = null;
            // LAYER and PRESET need a name typed by the user. An empty or cancelled prompt drops
            // the press and leaves the input unchanged.
            if (token == Token.LAYER || token == Token.PRESET)
            {
                var name = await SelmerelNavigation.Current.DisplayPromptAsync(null, $"Enter {token}'s name");
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                result = name;
            }
            if (token == Token.TARGET)
            {
                // open a picker which brings a page with a list of targets to select
                result = await PickKeypadTarget();
                // A null or empty name, as when the page closes with nothing selected, drops the
                // press the same way.
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
            }
            // result stays null for tokens that carry no extra value.
            KeypadInput.HandleInput(_input, token, result);
            if (token == Token.ENTER)
            {
                JaldaLin.Keypad.Command command = InputCompiler.Compile(_input);
                try
                {
                    // Execution errors are shown as an alert. In either case the input is cleared
                    // afterwards, so the next command starts empty.
                    await CommandExecutorHelper.Execute(new CommandExecutorApp(), command);
                }
                catch (Exception ex)
                {
                    SelmerelNavigation.Current.DisplayAlert(ex.Message);
                }
                KeypadInput.HandleInput(_input, Token.CLEAR, null);
            }
            Refresh();
        }

        private async Task<string?> PickKeypadTarget()
        {
            // The selection page completes this source when it is left, and awaiting its Task
            // suspends until then. A null target gives a null name, which the caller treats as a
            // cancel.
            var cts = new TaskCompletionSource<KeypadTarget>();
            await SelmerelNavigation.Current.PushAsync(new KeypadTargetSelectionPage(cts));
            var target = await cts.Task;
            return target?.Name;
        }
    }
}

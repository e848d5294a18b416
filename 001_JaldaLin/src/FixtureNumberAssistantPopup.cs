/*
 * Lets the user number a set of lights in sequence: a start value and an increment drive a live
 * preview of the new names, and OK passes the previewed items to LightChangeNameHelper.Run.
 * Changing either entry rebuilds _assistantItems, and so does the popup appearing. Both the
 * preview and OK read that field, so the run uses exactly the list last shown.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using System.Collections.Generic;

namespace JaldaLin
{
    public class FixtureNumberAssistantPopup : SelmerelPopup
    {
        private const string TAG = "LightChangeName/FixtureNumberAssistantPopup";
        private readonly IEnumerable<ILight> _items;
        private IEnumerable<LightChangeNameItem> _assistantItems;
        private readonly FixtureNumberEntry _start;
        private readonly SelmerelIntegerEntry _increment;
        private readonly LightChangeNameListView _preview;

        public FixtureNumberAssistantPopup(IEnumerable<ILight> lights)
        {
            Logger.Info(TAG);
            _items = lights;
            Title = Localization.Current.todo_fixture_number_assistant;
            _start = new FixtureNumberEntry(100);
            _start.ValueChanged += (sender, args) => { ReloadPreview(); };
            _increment = new SelmerelIntegerEntry(1, 1000, 1, 1);
            _increment.ValueChanged += (sender, args) => { ReloadPreview(); };
            _preview = new LightChangeNameListView() { HeightRequest = 250 };

            ElementGrid grid = new ElementGrid(10, 2, 5);
            int index = 0;
            grid.AddElementControls(index++, new DoubleLabel { Title = Localization.Current.todo_start_name }, _start);
            grid.AddElementControls(index++, new DoubleLabel { Title = Localization.Current.todo_increment }, _increment);
            grid.AddElementControls(index++, new SelmerelLabel { Text = Localization.Current.todo_preview, HeightRequest = SelmerelSizes.StandardHeight, VerticalTextAlignment = TextAlignment.End });

            grid.AddElementControls(index, 0, null, _preview);

            Content = grid;

            AddButton(Localization.Current.general_cancel, CancelHandler);
            AddButton(Localization.Current.general_ok, OkHandler);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The ValueChanged handlers were attached after the initial values were set, so
            // nothing has built the list yet; the first preview is made here.
            ReloadPreview();
        }

        private void ReloadPreview()
        {
            // While either entry is empty, the previous preview and item list stay as they were.
            if (_start.Value == null || _increment.Value == null)
            {
                return;
            }

            int start = _start.Value.Value;
            int increment = _increment.Value.Value;
            // For example, start 100 and increment 5 over three lights give the names "100", "105"
            // and "110".
            _assistantItems = LightChangeNameItem.CreateFixtureNumberAssistantItems(_items, start, increment);
            _preview.ItemsSource = _assistantItems;
        }

        private void CancelHandler(object sender, System.EventArgs e)
        {
            SelmerelNavigation.Current.ClosePopup(this);
        }

        private void OkHandler(object sender, System.EventArgs e)
        {
            Process();
        }

        private async void Process()
        {
            // Run also returns true when no item is enabled, so a list of only too-old lights
            // closes the popup as success without changing any name.
            if (await LightChangeNameHelper.Run(_assistantItems, true))
            {
                PopupResult = PopupResult.OK;
                SelmerelNavigation.Current.ClosePopup(this);
            }
            else
            {
                // On failure the list is rebuilt so each item's OldName is read again from its
                // light.
                ReloadPreview();
            }
        }

    }
}

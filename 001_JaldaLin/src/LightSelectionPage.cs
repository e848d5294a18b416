/*
 * Shows a page where the user picks lights from a filtered list and hands the picks to a caller.
 * The `Finished` callback receives the picks, and `PassOnControl.OnImportantChanges()` is then
 * raised. Each time the page appears, `FilteredLightsViewHelper` refreshes the list. It adds its
 * filter bar through `IFilteredLightsView`, and `RefreshLights` runs the `DataService` lights
 * through the optional `_filter` predicate into `LightSelectionListView`. Taps and long presses on
 * the list flip `IsSelected` on the cell view models. After each change, `UpdateOkButton` enables
 * OK only while at least one cell is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class LightSelectionPage : SelmerelPage, IFilteredLightsView
    {
        /// <summary>
        /// Deferred LINQ query: every read walks the list's current cell view models again, so it
        /// always reflects the latest `IsSelected` flags.
        /// </summary>
        private IEnumerable<ILight> SelectedLights => _lightsView.Source.Where(x => x.IsSelected).Select(x => x.Light);

        private readonly bool _multiSelect;
        private readonly FilteredLightsViewHelper _helper;
        private readonly Grid _content;
        private readonly LightSelectionListView _lightsView;
        private readonly SelmerelButton _okButton;

        /// <summary>
        /// Set by the caller before the page is used; OK invokes it with the selected lights, and
        /// nothing happens if it is null.
        /// </summary>
        public Action<IEnumerable<ILight>> Finished;
        /// <summary>
        /// A null predicate lets every light through (see `RefreshLights`).
        /// </summary>
        private Func<ILight, bool> _filter;

        /// <summary>
        /// Protected, so only a derived page can create it; `multiSelect` false makes taps keep
        /// exactly one light selected.
        /// </summary>
        protected LightSelectionPage(Func<ILight, bool> filter = null, bool multiSelect = true)
        {
            _filter = filter;
            _multiSelect = multiSelect;
            _helper = new FilteredLightsViewHelper(this);

            Title = Localization.Current.targets_edit_flow_set_add_lights_headline;

            var filterButton = _helper.CreateFilterButton();
            AddNavigationBarItem(filterButton);

            var refreshButton = new ToolbarButton("toolbar_ic_action_refresh.png", false);
            refreshButton.Clicked += RefreshButtonHandler;
            AddNavigationBarItem(refreshButton);

            _content = new()
            {
                Padding = new Thickness(2, 10)
            };
            // Row 0 holds the label, row 1 the filter bar added later by the helper, row 3 the
            // list that takes the remaining height, and row 4 the OK button.
            _content.RowDefinitions.Add(new() { Height = GridLength.Auto });
            _content.RowDefinitions.Add(new() { Height = GridLength.Auto });
            _content.RowDefinitions.Add(new() { Height = GridLength.Auto });
            _content.RowDefinitions.Add(new() { Height = GridLength.Star });
            _content.RowDefinitions.Add(new() { Height = SelmerelSizes.StandardHeight });

            var lightsLabel = new SelmerelLabel
            {
                Text = Localization.Current.targets_edit_flow_set_add_lights,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center
            };
            _content.Children_Add(lightsLabel, 0, 0);

            _lightsView = new LightSelectionListView();
            _lightsView.LightSelected += LightSelectedHandler;
            _lightsView.LightLongPress += LightLongPressHandler;
            _lightsView.SetIdentifyHandler += LightSetIdentifyHandler;

            _content.Children_Add(_lightsView, 0, 3);

            // Starts disabled because no light is selected yet; `UpdateOkButton` turns it on.
            _okButton = new SelmerelButton(false)
            {
                AutomationId = "light_selection_ok_button",
                Text = Localization.Current.general_ok,
                IsEnabled = false
            };
            _okButton.Clicked += OkButtonHandler;
            _content.Children_Add(_okButton, 0, 4);

            SetContent(_content);
        }

        /// <summary>
        /// The new identify state comes from the pressed light and is applied to every light in the
        /// list. Each cell is then updated so it shows the change, e.g. pressing a light that is
        /// not identifying switches identify on for all of them.
        /// </summary>
        private void LightSetIdentifyHandler(LightCellViewModelBase vm)
        {
            var identify = !vm.Light.IsIdentifyActive;
            LightIdentifyHelper.SetIdentifyForLights(_lightsView.Source.Select(l => l.Light), identify);
            foreach (var item in _lightsView.Source)
            {
                item.Update();
            }
        }

        private void LightLongPressHandler(LightCellViewModelBase vm)
        {
            // Select-all or deselect-all only applies in multi-select mode.
            if (!_multiSelect)
                return;

            // Every cell takes the opposite of the pressed cell's state: pressing a selected cell
            // clears all, pressing an unselected one selects all.
            var isSelected = vm.IsSelected;
            foreach (var lightVm in _lightsView.Source)
            {
                lightVm.IsSelected = !isSelected;
            }

            UpdateOkButton();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The helper drives the refresh, which ends in `RefreshLights`.
            _helper.Refresh();
        }

        protected override void OnDisappearing()
        {
            // Identify is switched off for lights when leaving, so none stay identifying after the
            // page closes.
            LightIdentifyHelper.ClearLights();
            base.OnDisappearing();
        }

        private void LightSelectedHandler(LightCellViewModelBase vm)
        {
            vm.IsSelected = !vm.IsSelected;

            // In single-select mode the loop overrides the toggle above: the tapped cell always
            // ends selected and all others unselected, even when it was already selected.
            if (!_multiSelect)
            {
                foreach (var lightVm in _lightsView.Source)
                {
                    lightVm.IsSelected = lightVm == vm;
                }
            }

            UpdateOkButton();
        }

        private void RefreshButtonHandler()
            => RefreshLights();

        /// <summary>
        /// Column 0, row 1, the row reserved for the filter bar.
        /// </summary>
        public void AddLightsFilterBarLayout(View view) =>
            _content.Children_Add(view, 0, 1);

        public void RemoveLightsFilterBarLayout(View view) =>
            _content.Children.Remove(view);

        public virtual void RefreshLights()
        {
            // `_filter?.Invoke(l) ?? true` keeps every light when no filter was given.
            var lights = DataService.Instance.GetFilteredAndSortedLights()
                .Where(l => _filter?.Invoke(l) ?? true);

            _lightsView.RefreshLights(lights);
        }

        private void UpdateOkButton()
        {
            _okButton.IsEnabled = SelectedLights.Any();
        }

        private void OkButtonHandler(object sender, EventArgs e)
        {
            // The OK button should be disabled when nothing is selected; this stops in an attached
            // debugger and returns without calling `Finished`.
            if (!SelectedLights.Any())
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            // `Finished` receives the deferred `SelectedLights` query, so the selection is read
            // when the caller enumerates it.
            Finished?.Invoke(SelectedLights);
            PassOnControl.OnImportantChanges();
        }
    }
}

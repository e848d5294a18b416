/*
 * Shows a page where the user picks lights, with a `CollectionView` filled from a filtered copy of
 * the shared `DataService` light view models. Picks are tracked in `LightVM.IsPicked`, and
 * `UpdateOkButton` enables OK only while at least one light is picked. OK passes the picked lights
 * to `Finished` and then calls `PassOnControl.OnImportantChanges()`. Besides selecting, each row
 * lets the user toggle identify, power or standby, and open a temperature alert. `RefreshLights`
 * must run before any pick handler, because `_lights` is null until then; `OnAppearing` calls it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace JaldaLin;

public class LightSelectionPage2 : SelmerelPage, IFilteredLightsView
{
    private readonly bool _multiSelect;
    private readonly Grid _content;
    private readonly CollectionView _lightsView;
    private readonly SelmerelButton _okButton;
    /// <summary>
    /// The filtered copy shown in the list; it is replaced on every refresh, while the `LightVM`
    /// objects inside are the shared ones from `DataService`.
    /// </summary>
    private ObservableCollection<LightVM> _lights;

    public Action<IEnumerable<ILight>> Finished;
    private readonly Func<ILight, bool> _filter;

    public LightSelectionPage2(Func<ILight, bool> filter = null, bool multiSelect = true)
    {
        _filter = filter;
        _multiSelect = multiSelect;

        var helper = new FilteredLightsViewHelper(this);

        Title = Localization.Current.targets_edit_flow_set_add_lights_headline;

        var filterButton = helper.CreateFilterButton();
        AddNavigationBarItem(filterButton);

        var refreshButton = new ToolbarButton("toolbar_ic_action_refresh.png", false);
        refreshButton.Clicked += RefreshButtonHandler;
        AddNavigationBarItem(refreshButton);

        _content = new()
        {
            Padding = new Thickness(2, 10)
        };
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

        // `ItemsSource` is first bound to the full `DataService.LightsVmCollection`;
        // `RefreshLights` then assigns the filtered `_lights` directly.
        _lightsView = new CollectionView
        {
            VerticalOptions = LayoutOptions.Fill,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
            BackgroundColor = Colors.Transparent,
            ItemTemplate = new DataTemplate(() =>
            {
                // The template factory runs for each item the view creates, so every item gets its
                // own command instances, all routed to this page's handlers.
                var lightItemTemplate = new LightItemTemplate(new LightToAdditionalInfoConverter());

                lightItemTemplate.LightSelectedCommand = new Command<LightVM>(LightSelectedCommandHandler);
                lightItemTemplate.LightLongPressCommand = new Command<LightVM>(LightLongPressCommandHandler);
                lightItemTemplate.IdentifyLongPressCommand = new Command<LightVM>(IdentifyLongPressCommandHandler);
                lightItemTemplate.IdentifySelectedCommand = new Command<LightVM>(IdentifySelectedCommandHandler);
                lightItemTemplate.CellClickedCommand = new Command<LightVM>(CellClickedCommandHandler);
                lightItemTemplate.StandbyOrPowerOnButtonClickedCommand = new Command<LightVM>(StandByOrPowerClickedHandler);
                lightItemTemplate.TemperatureClickedCommand = new Command<LightVM>(TemperatureClickedHandler);

                return lightItemTemplate;
            })
        }.Bind<CollectionView>(
            ItemsView.ItemsSourceProperty,
            nameof(DataService.LightsVmCollection),
            source: DataService.Instance);

        _content.Children_Add(_lightsView, 0, 3);

        _okButton = new SelmerelButton(false)
        {
            Text = Localization.Current.general_ok,
            IsEnabled = false
        };
        _okButton.Clicked += OkButtonHandler;
        _content.Children_Add(_okButton, 0, 4);

        SetContent(_content);
    }

    private void TemperatureClickedHandler(LightVM vm)
    {
        LightsUI.ShowLightTemperatureAlert(vm.Light);
    }

    private void StandByOrPowerClickedHandler(LightVM vm)
    {
        // A light that is not powered on only gets a power command; the standby logic applies just
        // to lights that are on.
        if (!vm.IsPoweredOn)
        {
            LightCommandSender.Power(vm.Light.Uuid);
            return;
        }

        // A light in standby sends code 0 and is stored as not in standby; a light that is not in
        // standby sends 1 and is stored as in standby.
        var isStandByCode = vm.IsStandBy ? 0 : 1;

        LightCommandSender.Standby(vm.Light.Uuid, isStandByCode);
        DataService.Instance.UpdateLightStandby(vm.Light.Uuid, !vm.IsStandBy);
    }

    private void CellClickedCommandHandler(LightVM vm)
    {
        LightSelectedHandler(vm);
    }

    /// <summary>
    /// Sends the toggled identify state for this one light, then flips the view model flag to
    /// match.
    /// </summary>
    private static void IdentifySelectedCommandHandler(LightVM vm)
    {
        LightIdentifyHelper.SetIdentifyForLight(vm.Light, !vm.IsIdentifyActive);

        vm.IsIdentifyActive = !vm.IsIdentifyActive;
    }

    private void LightSelectedCommandHandler(LightVM vm)
        => LightSelectedHandler(vm);

    /// <summary>
    /// Works on the whole `DataService` collection rather than the filtered list. The pressed
    /// light's current identify state decides the new state for all lights.
    /// </summary>
    private static void IdentifyLongPressCommandHandler(LightVM lightVm)
    {
        var identify = !lightVm.Light.IsIdentifyActive;
        var lights = DataService.Instance.LightsVmCollection;
        LightIdentifyHelper.SetIdentifyForLights(lights.Select(x => x.Light), identify);
        foreach (var l in lights)
        {
            l.IsIdentifyActive = identify;
        }
    }

    private void LightLongPressCommandHandler(LightVM vm)
    {
        // Ignored in single-select mode; otherwise every listed light takes the opposite of the
        // pressed light's `IsPicked`.
        if (!_multiSelect)
            return;

        var isPicked = vm.IsPicked;
        foreach (var lightVm in _lights)
        {
            lightVm.IsPicked = !isPicked;
        }

        UpdateOkButton();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Rebuilds `_lights` on every appearance, so picks from an earlier visit are cleared.
        RefreshLights();
    }

    protected override void OnDisappearing()
    {
        LightIdentifyHelper.ClearLights();
        // `IsPicked` lives on the shared `DataService` view models, so it is reset here to keep
        // picks from showing elsewhere.
        UnPickLights();
        base.OnDisappearing();
    }

    private void UnPickLights()
    {
        foreach (var lightVm in _lights)
        {
            lightVm.IsPicked = false;
        }
    }

    private void LightSelectedHandler(LightVM vm)
    {
        vm.IsPicked = !vm.IsPicked;

        // In single-select mode the loop leaves only the tapped light picked, even if the toggle
        // above had just unpicked it.
        if (!_multiSelect)
        {
            foreach (var light in _lights)
            {
                light.IsPicked = light == vm;
            }
        }

        UpdateOkButton();
    }

    private void RefreshButtonHandler()
        => RefreshLights();

    public void AddLightsFilterBarLayout(View view) =>
        _content.Children_Add(view, 0, 1);

    public void RemoveLightsFilterBarLayout(View view) =>
        _content.Children.Remove(view);

    public void RefreshLights()
    {
        // A null `_filter` keeps every light; the result is a new collection, so old references to
        // `_lights` keep the previous list.
        _lights = new ObservableCollection<LightVM>(
            DataService.Instance.LightsVmCollection.Where(l => _filter?.Invoke(l.Light) ?? true));
        // Clears picks left on the shared view models before they are shown.
        UnPickLights();
        _lightsView.ItemsSource = _lights;
        // With no picks after the reset, this disables OK.
        UpdateOkButton();
    }

    private void UpdateOkButton()
    {
        _okButton.IsEnabled = _lights.Any(light => light.IsPicked);
    }

    private void OkButtonHandler(object sender, EventArgs e)
    {
        // The OK button should be disabled in this case; this stops in an attached debugger and
        // returns without calling `Finished`.
        if (!_lights.Any(light => light.IsPicked))
        {
            System.Diagnostics.Debugger.Break();
            return;
        }

        // Deferred query over the current `_lights`: `IsPicked` is read when `Finished`'s handler
        // enumerates it.
        var selected = _lights.Where(light => light.IsPicked).Select(pickedLight => pickedLight.Light);
        Finished?.Invoke(selected);
        PassOnControl.OnImportantChanges();
    }
}

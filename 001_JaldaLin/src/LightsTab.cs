/*
 * Shows the lights held in DataService.Instance.LightsVmCollection as a list, with a count label,
 * a label that either says the app is not connected or gives a talkback hint, and blackout,
 * magic-wand, filter and edit toolbar buttons. Each list row raises commands that come back to
 * handlers here, which toggle selection, identify or standby, or push OneLightPage or
 * MultiLightPage. _continueFastObserving is set just before those pages are pushed and is consumed
 * by the next OnAppearing, which otherwise resets the lights observer mode to Normal. Button and
 * label visibility are recomputed from connection, online state, blackout state and the selection
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;

namespace JaldaLin;

public class LightsTab : CoreTab, IFilteredLightsView, INavigationOnlineElement, INavigationDataElement
{
    private readonly ToolbarButton _filterButton;
    private readonly FilteredLightsViewHelper _helper;
    private SelmerelLabel _lightsCountLabel;
    private SelmerelLabel _connectLabel;
    private readonly ToolbarButton _magicWandButton;
    private readonly ToolbarButton _blackoutButton;
    private readonly ToolbarButton _editButton;
    private CollectionView _lightsView;
    private Grid _layout;
    /// <summary>
    /// Set to true only just before pushing a light page, and cleared by the next OnAppearing, so
    /// one return from that page keeps the current observer mode.
    /// </summary>
    private bool _continueFastObserving;

    private bool IsConnected => BridgeData.Current.IsConnected;
    /// <summary>
    /// The hint needs a connection and the talkbackplus preference to be off, and it takes over the
    /// text of the same label that otherwise shows the not-connected message.
    /// </summary>
    private bool IsTalkbackHintVisible => !SelmerelPref.talkbackplus && IsConnected;


    public LightsTab()
    {
		// The helper is created first because it builds _filterButton further down and calls back
		// into this view through IFilteredLightsView.
		_helper = new FilteredLightsViewHelper(this);
		InitControls();

		_blackoutButton = new ToolbarButton("blackout.png");
		_blackoutButton.Clicked += BlackoutHandler;

		_magicWandButton = new ToolbarButton("toolbar_ic_fa_magic.png");
		_magicWandButton.Clicked += MagicWandWandHandler;

		_filterButton = _helper.CreateFilterButton();
		_editButton = new ToolbarButton("toolbar_ic_action_edit.png") { AutomationId = "edit_button" };
		_editButton.Clicked += EditHandler;
    }

    private void InitControls()
    {
	    // Row 1 holds the count label and any filter bar, and row 2 gives the list all remaining
	    // height; the connect label starts at the top and spans all three rows, so it overlays
	    // them.
	    _layout = new Grid { RowSpacing = 10, Padding = new Thickness(0) };
	    _layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		_layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		_layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });


	    // Lights Count Label
	    _lightsCountLabel = 
		    new SelmerelLabel { TextColor = Colors.Silver }
			    .Bind(
				    Label.TextProperty,
				    nameof(DataService.LightsVmCollection.Count),
				    source: DataService.Instance.LightsVmCollection,
				    stringFormat: Localization.Current.lights_connected_lights + ": {0}"
			    );
	    // The count label binds to the collection's Count with a localized prefix, so it shows
	    // that prefix followed by ": 5" when five lights are listed.
	    _layout.Children_Add(_lightsCountLabel, 0, 1);


	    // Lights View
	    _lightsView = new CollectionView
		{
			// Size
			VerticalOptions = LayoutOptions.Fill,
			HorizontalOptions = LayoutOptions.Fill,

			// Layout
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },

			// Appearance
			BackgroundColor = Colors.Transparent,

			// Template
			ItemTemplate = new DataTemplate(() =>
				new LightItemTemplate(new LightToAdditionalInfoConverter())
				{
					LightSelectedCommand = new Command<LightVM>(LightSelectedCommandHandler),
					LightLongPressCommand = new Command<LightVM>(LightLongPressCommandHandler),
					IdentifyLongPressCommand = new Command<LightVM>(IdentifyLongPressCommandHandler),
					IdentifySelectedCommand = new Command<LightVM>(IdentifySelectedCommandHandler),
					CellClickedCommand = new Command<LightVM>(CellClickedCommandHandler),
					StandbyOrPowerOnButtonClickedCommand = new Command<LightVM>(StandByOrPowerClickedHandler),
					TemperatureClickedCommand = new Command<LightVM>(TemperatureClickedHandler),
				}
			)
		};

		// Binding through the property name on DataService.Instance lets the list follow a change
		// of the collection instance as well as changes to its items.
		_lightsView
			.SetBinding(ItemsView.ItemsSourceProperty,
				new Binding
				(
					nameof(DataService.LightsVmCollection),
					source: DataService.Instance,
					mode: BindingMode.Default
				)
			);

		_layout.Children_Add(_lightsView, 0, 2);


		var allowsSelectionEffect = new AllowsSelectionEffect();
		_lightsView.Effects.Add(allowsSelectionEffect);


	    _connectLabel = new SelmerelLabel
		{
			Text = Localization.Current.not_connected_dialog_desc,
			VerticalOptions = LayoutOptions.Center,
			TextColor = SelmerelColors.AccentColor,
			HorizontalTextAlignment = TextAlignment.Center,
			Margin = new Thickness(SelmerelSizes.Spacing, 0, SelmerelSizes.Spacing, 0),
		};

		// Tapping the label opens the sidebar of the first SelmerelCorePage found in navigation.
		var tap = new TapGestureRecognizer();
		tap.Tapped += ConnectLabelClickedHandler;
		_connectLabel.GestureRecognizers.Add(tap);

		_layout.Children_Add(_connectLabel);
		_layout.SetRowSpan(_connectLabel, 3);

		Content = _layout;
    }


    private void TemperatureClickedHandler(LightVM vm)
    {
	    LightsUI.ShowLightTemperatureAlert(vm.Light);
    }

    private void StandByOrPowerClickedHandler(LightVM vm)
    {
	    // A light that is powered off only gets a power command, and its standby state is left as
	    // it is.
	    if (!vm.IsPoweredOn)
	    {
		    LightCommandSender.Power(vm.Light.Uuid);
		    return;
	    }

	    // 1 asks for standby and 0 leaves it; for example, if IsStandBy is false, 1 is sent and
	    // the local state is set to true straight away, without waiting for the light.
	    var newStandbyState = vm.IsStandBy ? 0 : 1;

	    LightCommandSender.Standby(vm.Light.Uuid, newStandbyState);
	    DataService.Instance.UpdateLightStandby(vm.Light.Uuid, !vm.IsStandBy);
    }

    private void CellClickedCommandHandler(LightVM vm)
    {
	    // While blackout is active, tapping a row configures blackout for that one light instead
	    // of opening its page.
	    if (Blackout.IsActive)
	    {
		    Blackout.Configure(new[] { vm.Light }, true);
		    return;
	    }

	    OnLightClicked(vm.Light);
    }

    private void IdentifySelectedCommandHandler(LightVM vm)
    {
	    // The new state comes from the view model's flag here, while the long-press handler reads
	    // the flag on the light itself.
	    LightIdentifyHelper.SetIdentifyForLight(vm.Light, !vm.IsIdentifyActive);
	    vm.IsIdentifyActive = !vm.IsIdentifyActive;
    }

    private void LightSelectedCommandHandler(LightVM vm)
    {
	    // The toolbar is refreshed because the magic wand's visibility depends on how many lights
	    // are selected.
	    vm.IsSelected = !vm.IsSelected;
	    RefreshToolbar();

	    if (Blackout.IsActive)
		    CoreBanner.Update();
    }

    private void IdentifyLongPressCommandHandler(LightVM vm)
    {
	    // A long press applies the opposite of this light's identify state to every light in the
	    // list, not only to this one.
	    var newIdentifyState = !vm.Light.IsIdentifyActive;
	    SetIdentifyForLights(newIdentifyState);
    }

    private void LightLongPressCommandHandler(LightVM vm)
    {
	    // This selects all lights if the pressed one is unselected, and deselects all if it is
	    // selected.
	    SelectLights(!vm.IsSelected);
    }

    public override IEnumerable<SelmerelImageButton> GetToolbarButtons()
	{
		return new[] { _blackoutButton, _magicWandButton, _filterButton, _editButton };
	}

	private void RefreshToolbar()
	{
		var isConnected = IsConnected;

		_blackoutButton.IsVisible = Blackout.IsConfigureVisible && isConnected;

		// This sets the threshold: in developer mode one selected light shows the wand, otherwise
		// at least two are needed, so one selected light gives 1 > 1, which hides it.
		var tempNumber = SystemInfo.Current.DeveloperMode ? 0 : 1;
		var lightsSelectedNumber = DataService.Instance.LightsVmCollection.Count(light => light.IsSelected);
		_magicWandButton.IsVisible = (!Blackout.IsActive && (lightsSelectedNumber > tempNumber)) && isConnected;

		_filterButton.IsVisible = isConnected;
		_editButton.IsVisible = isConnected;
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // The filter helper is refreshed before the controls so the toolbar and labels reflect its
        // current state.
        _helper.Refresh();
        RefreshControls();

        if (_continueFastObserving)
        {
	        // Si se regresó a LightsTab desde la navegación en OneLightPage o MultiLightPage, continuar con modo Fast Observing
	        _continueFastObserving = false;
        }
        else
        {
	        AckReceiver.Current.SetLightsObserverMode(LightsObserverMode.Normal);
		}


        Tiamat.Track(Tiamat.Events.LightsTab_Appeared);
        
        // Discovery starts one second after every appearance, including returns from the light
        // pages.
        await Task.Delay(1000);
        DiscoveryHandler();
    }

    private async void RefreshControls()
    {
	    RefreshToolbar();

	    var online = SystemInfo.Current.IsOnline;

	    _lightsCountLabel.IsVisible = online;
	    // When offline, the count and the list are hidden and only the overlay label is shown.
	    _lightsView.IsVisible = online;

	    // Alow time to rez rerenders
	    await Task.Delay(10);

	    // The text is chosen before the label's visibility is set; online and connected with
	    // talkbackplus off shows the hint over the list.
	    _connectLabel.Text = IsTalkbackHintVisible
		    ? Localization.Current.lights_talkback_hint
		    : Localization.Current.not_connected_dialog_desc;
		_connectLabel.IsVisible = !online || IsTalkbackHintVisible;
    }

    public void RefreshLights()
    {
		// The collection is sorted first, so the toolbar and banner are updated against the new
		// order.
		DataService.Instance.SortLightsVmCollection();
		RefreshToolbar();
	    CoreBanner.Update();
    }

    public void AddLightsFilterBarLayout(View view)
	{
		// The filter bar shares row 1 with the count label.
		_layout.Children_Add(view, 0, 1);
	}

    public void RemoveLightsFilterBarLayout(View view)
	{
	    _layout.Children.Remove(view);
	}



    private void ConnectLabelClickedHandler(object sender, EventArgs e)
    {
        SelmerelNavigation.Current.FindFirst<SelmerelCorePage>().SidebarShow();
        Tiamat.Track(Tiamat.Events.LightsTab_ConnectLabelClicked);
    }

	private void BlackoutHandler()
	{
		Blackout.ConfigureSelectedLights();
		Tiamat.Track(Tiamat.Events.LightsTab_BlackoutClicked);
	}

	private void MagicWandWandHandler()
	{
		MagicWand();
		Tiamat.Track(Tiamat.Events.LightsTab_MagicWandClicked);
	}

    private void DiscoveryHandler()
    {
        DiscoverLights();
    }

    private void EditHandler()
    {
        // Menu entries are decided each time the sheet is opened: turning identify off needs a
        // light that is identifying, the fixture assistant needs at least one selected light, and
        // highlighting options need the firmware check to pass.
        SelmerelAlert actionSheet = SelmerelNavigation.Current.CreateActionSheet();
		actionSheet.AddCancel();


		actionSheet.AddItem(Localization.Current.todo_select_all, () =>
        {
	        SelectLights(true);
	        Tiamat.Track(Tiamat.Events.LightsTab_SelectAllClicked);
        });

		actionSheet.AddItem(Localization.Current.todo_deselect_all, () =>
        {
	        SelectLights(false);
	        Tiamat.Track(Tiamat.Events.LightsTab_DeselectAllClicked);
        });

		if (AnyLightWithIdentifyActive())
			actionSheet.AddItem(Localization.Current.todo_turn_off_identify, () =>
	        {
		        SetIdentifyForLights(false);
		        Tiamat.Track(Tiamat.Events.LightsTab_TurnOffHighlightClicked);
	        });


		if (SelectedLightsCount() > 0)
			actionSheet.AddItem(Localization.Current.todo_fixture_number_assistant, () =>
	        {
		        FixtureNumberAssistant();
		        Tiamat.Track(Tiamat.Events.LightsTab_FixtureNumberAsssistantClicked);
	        });


		actionSheet.AddItem(Localization.Current.todo_search_new_lights, () =>
		{
			DiscoveryHandler();
			Tiamat.Track(Tiamat.Events.LightsTab_DiscoveryNewLightsClicked);
		});


	    if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
		    actionSheet.AddItem(LocalizationTodo.TODO("Highlighting Options"), IdentifyOptionsHandler);


		actionSheet.Display();
    }

    private async void IdentifyOptionsHandler()
    {
	    var popup = new IdentifyOptionsPopup();
	    await SelmerelNavigation.Current.ShowPopup(popup);
    }

	private void MagicWand()
	{
        // The flag is set before the push so that OnAppearing on return skips the Normal observer
        // reset.
        _continueFastObserving = true;

        var lights = GetSelectedLights();
        var page = new MultiLightPage(lights);
        SelmerelNavigation.Current.PushAsync(page);
    }

    private async void FixtureNumberAssistant()
    {
        var lights = GetSelectedLights();
        var popup = new FixtureNumberAssistantPopup(lights);
        await SelmerelNavigation.Current.ShowPopup(popup);
	    // Runs only after the popup's task completes, so the list is re-sorted once the assistant
	    // is finished.
	    RefreshLights();
    }

    private List<ILight> GetSelectedLights()
    {
        // Returns a new list of the selected lights in the collection's current order; it is empty
        // when none are selected.
        return DataService.Instance.LightsVmCollection
            .Where(x => x.IsSelected)
            .Select(x => x.Light)
            .ToList();
    }

    private int SelectedLightsCount()
    {
        return DataService.Instance.LightsVmCollection.Count(x => x.IsSelected);
    }

    private void SelectLights(bool select)
    {
	    foreach (var vm in DataService.Instance.LightsVmCollection)
			vm.IsSelected = select;

		// After bulk selection the toolbar and banner are refreshed, as in the single-row handler.
		RefreshToolbar();
	    CoreBanner.Update();
    }

    private bool AnyLightWithIdentifyActive()
    {
	    return DataService.Instance.LightsVmCollection
		    .Any(vm => vm.Light.IsIdentifyActive);
    }

    private void SetIdentifyForLights(bool enabled)
    {
	    // A snapshot of every listed light is sent in one call, then each light's own flag is set
	    // to the requested value.
	    var lights = DataService.Instance.LightsVmCollection
		    .Select(x => x.Light)
		    .ToList();

	    LightIdentifyHelper.SetIdentifyForLights(lights, enabled);

	    foreach (var light in lights)
		    light.IsIdentifyActive = enabled;
    }

    private void DiscoverLights()
    {
        CoreService.Current.DiscoverLights();
    }

    private void OnLightClicked(ILight light)
    {
        _continueFastObserving = true;

        var page = new OneLightPage(light);
        SelmerelNavigation.Current.PushAsync(page);
    }

    /// <summary>
    /// Online changes and data changes both lead to a full control refresh.
    /// </summary>
    void INavigationOnlineElement.OnMessage(bool online) => RefreshControls();

    void INavigationDataElement.OnMessage() => RefreshControls();
}

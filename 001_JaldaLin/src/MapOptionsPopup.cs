/*
 * Popup with switches for the map module types, each starting in the state given by the map's
 * current Modules. OK rebuilds the list from the switches in the fixed order Target, Program,
 * Brightness, Identify, assigns it to the map and saves through MapService. Cancel closes without
 * touching Modules. The order matters because MapDraw places each module cell at its index in that
 * list.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using System;

namespace JaldaLin;

public class MapOptionsPopup : SelmerelPopup {

    private readonly TargetMap _map;
    private readonly SwitchWithLabel _target;
    private readonly SwitchWithLabel _program;
    private readonly SwitchWithLabel _brightness;
    private readonly SwitchWithLabel _identify;

    public MapOptionsPopup(TargetMap map) {
        _map = map;
        Title = LocalizationTodo.TODO("Map options");
        _target = CreateSwitch(TargetMapModuleType.Target);
        _program = CreateSwitch(TargetMapModuleType.Program);
        _brightness = CreateSwitch(TargetMapModuleType.Brightness);
        _identify = CreateSwitch(TargetMapModuleType.Identify);
        var stackLayout = new StackLayout {
            Orientation = StackOrientation.Vertical,
            Children = {
                _target,
                _brightness,
                _identify,
            },
        };
        Content = stackLayout;
        AddCancelButton(CancelHandler);
        AddOKButton(OkHandler);
    }

    private void CancelHandler(object sender, EventArgs e) {
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup( this);
    }

    private void OkHandler(object sender, EventArgs e) {
        // A new list replaces the old one rather than editing it, so Cancel never leaves a
        // half-updated Modules.
        var list = new List< TargetMapModuleType>();
        if (_target.Switch.IsToggled) {
            list.Add(TargetMapModuleType.Target);
        }

        if (_program.Switch.IsToggled) {
            list.Add(TargetMapModuleType.Program);
        }

        if (_brightness.Switch.IsToggled) {
            list.Add(TargetMapModuleType.Brightness);
        }

        if (_identify.Switch.IsToggled) {
            list.Add(TargetMapModuleType.Identify);
        }

        // Assigned before Save so that the saved state includes the new modules.
        _map.Modules = list;
        MapService.Instance.Save();
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup( this);
    }

    private SwitchWithLabel CreateSwitch(TargetMapModuleType type) {
        var title = LocalizationTodo.TODO(type.ToString());
        // Initial toggle state comes from whether the map already shows this module.
        var toggled = _map.Modules.Contains(type);
        return new SwitchWithLabel(title, toggled) {
            Label = { TextColor = SelmerelColors.TextColor },
            Switch = { OnColor = SelmerelColors.AccentColor },
        };
    }

}

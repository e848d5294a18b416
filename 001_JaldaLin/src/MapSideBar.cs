/*
 * Vertical, scrollable list of all Set-type targets, one MapSideBarItemView each, bound through
 * BindableLayout. The items source is built once in the constructor, and Refresh reads it back, so
 * Refresh only works after SetItemsSource. Refresh marks a target as used when the selected map
 * has an item whose TargetId equals the target's UniqueId, and can be called again whenever the
 * map's items change.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class MapSideBar : ScrollView {
    public MapSideBar() {
        var layout = new StackLayout {
            Orientation = StackOrientation.Vertical,
            Padding = new Microsoft.Maui.Thickness(4, 10),
            Spacing = 10,
            BackgroundColor = Colors.Gray,
        };
        BindableLayout.SetItemTemplate(layout,
                new DataTemplate( () => {
            return new MapSideBarItemView();
        }));
        Content = layout;
        VerticalOptions = LayoutOptions.Fill;
        VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        SetItemsSource();
        Refresh();
    }

    private void SetItemsSource() {
        // Filtered once; targets added later do not appear until a new side bar is built.
        var targets = DataService.Instance.GetTargets().Where(target => target.Type == TargetTypes.Set).ToList();
        var vms = new List< MapSideBarItemViewModel>();
        foreach (var target in targets) {
            var vm = new MapSideBarItemViewModel(target);
            vms.Add(vm);
        }

        BindableLayout.SetItemsSource(Content, vms);
    }

    public void Refresh() {
        // The items are read back from the layout rather than kept in a field, so this cast relies
        // on SetItemsSource having set a list of MapSideBarItemViewModel.
        var vms = BindableLayout.GetItemsSource(Content) as IEnumerable< MapSideBarItemViewModel>;
        var model = MapService.Instance.SelectedMap;
        var items = model.Items;
        foreach (var vm in vms) {
            // 是否使用的检测
            var isUsed = items.Any(i => i.TargetId == vm.Target.UniqueId);
            // Every item is refreshed, so items that have left the map are set back to unused.
            vm.Refresh(isUsed);
        }
    }

}

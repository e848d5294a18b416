/*
 * Keeps an observable collection of light view models in step with a list of lights while reusing
 * the view models it already has. It removes models whose light is gone and adds models from the
 * creator for new lights. It then calls Update on the models it kept and reorders everything to
 * match the input order.
 */
using System.Collections.ObjectModel;

namespace JaldaLin;

public class LightViewModelObservableCollection : ObservableCollection<LightCellViewModelBase>
{
    public void UpdateFromLights(IEnumerable<ILight> lights, Func<ILight, LightCellViewModelBase> creator)
    {
        var createdItems = new List<LightCellViewModelBase>();
        var updatedItems = new List<LightCellViewModelBase>();
        var removedItems = new List<LightCellViewModelBase>();
        // Uuids are collected in input order and serve as the sort key. A Uuid that appears twice
        // sorts by its first position, because IndexOf returns the earliest match.
        var uuids = new List<long>();

        foreach (var lvm in this)
        {
            if (!lights.Contains(lvm.Light))
            {
                removedItems.Add(lvm);
            }
            else
            {
                updatedItems.Add(lvm);
            }
        }

        foreach (var light in lights)
        {
            var lvm = this.FirstOrDefault(lvm => lvm.Light == light);
            if (lvm == null)
            {
                // New models are appended after the removals, so they start at the end and are
                // moved into place by the final sort.
                createdItems.Add(creator(light));
            }

            uuids.Add(light.Uuid);
        }

        foreach (var vm in removedItems)
        {
            Remove(vm);
        }

        foreach (var vm in createdItems)
        {
            Add(vm);
        }

        foreach (var vm in updatedItems)
        {
            // Only models that were already present get Update, since new ones were just built
            // from their light.
            vm.Update();
        }

        var sortedChildren = this
            .OrderBy(lvm => uuids.IndexOf(lvm.Light.Uuid));

        // Sorting runs only when the current order differs from the input order.
        if (!sortedChildren.SequenceEqual(this))
        {
            this.Sort(lvm => uuids.IndexOf(lvm.Light.Uuid));
        }
    }
}

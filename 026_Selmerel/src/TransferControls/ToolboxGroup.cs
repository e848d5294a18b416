/*
 * Toolbox groups keep their child items, which may be groups themselves, in a SortedList keyed by
 * caption. Children therefore enumerate in caption order, and captions must be unique within a
 * group. Adding a child sets its Level one deeper than the group's. ItemHeight sums fixed 19-unit
 * rows, recursing through expanded subgroups. Setting Expanded raises ExpandedChanged and
 * PropertyChanged every time, even when the value is unchanged.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

using System.Collections.Generic;

public class ToolboxGroup : ToolboxItemBase
{
    private readonly SortedList<string, ToolboxItemBase> _items;
    private bool _expanded;
    private IToolbox _Parent;
    public int Index;
    public IToolbox Parent
    {
        get { return _Parent; }
    }
    public event EventHandler ExpandedChanged;


    /// <summary>
    /// This constructor leaves Name and Parent unset, unlike the two-argument one.
    /// </summary>
    public ToolboxGroup(string caption)
    {
        _items = new SortedList<string, ToolboxItemBase>();
        Caption = caption;
        _expanded = false;
    }

    public ToolboxGroup(string caption, IToolbox parent)
    {
        Name = caption;
        _Parent = parent;
        _items = new SortedList<string, ToolboxItemBase>();
        Caption = caption;
        _expanded = false;
    }


    public ToolboxItemBase this[string caption]
    {
        get
        {
            // A missing caption throws CPException with a localized message, rather than the
            // list's KeyNotFoundException.
            if (!_items.ContainsKey(caption))
                throw new CPException(
                    string.Format(Localizable.Messages.ItemP0DoesNotExistsInGroupP1.Text, caption, Caption));
            return _items[caption];
        }
    }

    public int Count => _items.Count;

    public IEnumerable<ToolboxItemBase> Items => _items.Values;

    public int ItemHeight
    {
        get
        {
            // For example, an expanded group holding two plain items and one collapsed subgroup
            // measures 19 + 19 + 19 + 19 = 76. A collapsed group is always 19.
            int totalHeight = 19;
            if (!Expanded)
                return totalHeight;

            foreach (var item in _items.Values)
            {
                var groupItem = item as ToolboxGroup;
                if (groupItem != null && groupItem.Expanded)
                {
                    totalHeight += groupItem.ItemHeight;
                }
                else
                {
                    totalHeight += 19;
                }
            }
            return totalHeight;
        }
    }

    public bool Expanded
    {
        get => _expanded;
        set
        {
            _expanded = value;
            OnExpandedChanged(EventArgs.Empty);
            OnPropertyChanged("Expanded");
        }
    }

    public void Add(ToolboxItemBase item)
    {
        if (_items.ContainsKey(item.Caption))
            throw new CPException(
                string.Format(Localizable.Messages.ItemP0AlreadyExistsInGroupP1.Text, item.Caption, Caption));

        // Level is set only at insertion time; the existing children of an added group keep their
        // earlier levels.
        item.Level = Level + 1;
        _items.Add(item.Caption, item);
    }

    public bool ContainsKey(string caption)
    {
        return _items.ContainsKey(caption);
    }

    public void AddGroup(string caption)
    {
        // The new group has no parent, and Add sets its Level again to the same value.
        var group = new ToolboxGroup(caption) { Level = Level + 1 };

        Add(group);
    }

    protected virtual void OnExpandedChanged(EventArgs e)
    {
        ExpandedChanged?.Invoke(this, e);
    }
}

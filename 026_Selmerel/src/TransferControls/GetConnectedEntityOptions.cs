/*
 * Holds the options for looking up connected entities, can be bound from a UI, and converts them
 * into traversal options. Only IncludeBusinessVault, IncludeAggregates and Depth raise
 * PropertyChanged, so the other flags change without notifying anyone.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class GetConnectedEntityOptions : INotifyPropertyChanged
{
    public bool SearchParent { get; set; }
    public bool SearchChild { get; set; }
    public bool PhysicallyRelated { get; set; }

    private bool includeBusinessVault;

    public bool IncludeBusinessVault
    {
        get => includeBusinessVault;
        // PropertyChanged is raised on every assignment, even when the value does not change.
        set { includeBusinessVault = value; OnPropertyChanged(nameof(IncludeBusinessVault)); }
    }

    private bool includeAggregates;

    public bool IncludeAggregates
    {
        get => includeAggregates;
        set { includeAggregates = value; OnPropertyChanged(nameof(IncludeAggregates)); }
    }

    public bool VirtuallyRelated { get; set; }

    private int depth;

    public int Depth
    {
        get => depth;
        set
        {
            depth = value;
            OnPropertyChanged(nameof(Depth));
        }
    }

    public DataModelTraversalOptions ToDataModelTraversalOptions()
    {
        // Five values are passed in this order, and PhysicallyRelated and VirtuallyRelated are not
        // passed.
        return new DataModelTraversalOptions(SearchParent, SearchChild, IncludeBusinessVault, IncludeAggregates, Depth);
    }

    /// <summary>
    /// CallerMemberName fills in the name only when the caller leaves it out, and the setters here
    /// pass it with nameof.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler PropertyChanged;
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for DataModelViewOptionsControlWPF.xaml
/// </summary>
public partial class DataModelViewOptionsControlWpf : BaseUserControlWPF
{
    /// <summary>
    /// Contains entities that are to be hidden in the Data Model. 
    /// </summary>
    internal List<DataModelEntityType> HiddenEntityTypes { get; } = new();
    
    /// <summary>
    /// Actual document displayed in the Data Model
    /// </summary>
    private DataModelDocument Document => Diagram.DiagramDocument.FlowDocument as DataModelDocument;

    /// <summary>
    /// Diagram that's going to be affected by these options
    /// </summary>
    private DiagramViewDataModelBaseWpf _diagram = new DiagramViewDataModelBaseWpf();

    /// <summary>
    /// View options for the Data Model view.
    /// </summary>
    private DataModelViewOptions _options = new DataModelViewOptions();

    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelViewOptionsControlWpf"/> class.
    /// </summary>
    public DataModelViewOptionsControlWpf()
    {
        InitializeComponent();
        // Options is still the default instance here, so the bindings have a source before a
        // diagram is assigned.
        DataContext = Options;
    }
    
    /// <summary>
    /// Replacing the options also resets DataContext, so the check boxes rebind to the new instance
    /// instead of the old one.
    /// </summary>
    public DataModelViewOptions Options
    {
        get { return _options; }
        set
        {
            _options = value;
            DataContext = _options;
        }
    }

    /// <summary>
    /// Setting the diagram pulls its view options and re-evaluates which check boxes are enabled;
    /// the getter is private, so outside code can only assign it.
    /// </summary>
    internal DiagramViewDataModelBaseWpf Diagram
    {
        private get { return _diagram; }
        set
        {
            _diagram = value;
            RefreshView();
        }
    }

    protected override void RefreshView()
    {
        // The control binds straight to the diagram's own options object, so ticking a box changes
        // that object directly.
        Options = Diagram.ViewOptions;
        AddBindings();
    }

    /// <summary>
    /// Analyzes the available entities in the data model and enables or disables
    /// the various <see cref="CheckBox"/>'s that toggle the show/hide data model
    /// view option.
    /// </summary>
    private void AddBindings()
    {
        // A box is enabled only when the model holds at least one table of that kind; with no
        // document every box is disabled.
        checkBoxFact.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.Fact);
        checkBoxDimension.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.Dimension);
        checkBoxGeneral.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.General);

        checkBoxHub.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.DvHub);
        checkBoxLink.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.DvLink);
        checkBoxSatellite.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.DvSatellite);

        checkBoxPit.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.PointInTime);
        checkBoxBridge.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.Bridge);
        // This box's enabled state follows Efficient tables, but it has no IsChecked binding and
        // no entry in OkToProceed.
        checkBoxEfSat.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.Efficient);
        CheckBoxAggregates.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.Aggregate);
        checkBoxStatTrakSat.IsEnabled = IsThisDataModelEntityTypeAvailable(DataModelEntityType.StatusTrackingSatellite);
    }

    /// <summary>
    /// Tells whether the passed entity type is available or not
    /// </summary>
    bool IsThisDataModelEntityTypeAvailable(DataModelEntityType entityType)
    {
        var doc = Document ?? null;
        if (doc == null)
            return false;

        // Cast throws if any entity's ItemData is some other type; a null ItemData passes Cast and
        // is dropped by the null filter.
        return doc.Entities.Select(e => e.ItemData).Cast<DataModelItemDataEntityTable>().Where(e => e != null)
            .Select(e => e.EntityType).Any(eType => eType == entityType);
    }

    /// <summary>
    /// Rebuilds HiddenEntityTypes from the current options and reports whether the selection is
    /// acceptable.
    /// </summary>
    public bool OkToProceed()
    {
        // Cleared first, so each call reflects only the current options and never stacks
        // duplicates.
        HiddenEntityTypes.Clear();

        if (!Options.ShowHubs)
            HiddenEntityTypes.Add(DataModelEntityType.DvHub);

        if (!Options.ShowLinks)
            HiddenEntityTypes.Add(DataModelEntityType.DvLink);

        if (!Options.ShowSatellites)
            HiddenEntityTypes.Add(DataModelEntityType.DvSatellite);

        if (!Options.ShowPointInTimeTables)
            HiddenEntityTypes.Add(DataModelEntityType.PointInTime);

        if (!Options.ShowBridgeTables)
            HiddenEntityTypes.Add(DataModelEntityType.Bridge);

        if (!Options.ShowFacts)
            HiddenEntityTypes.Add(DataModelEntityType.Fact);

        if (!Options.ShowDimensions)
            HiddenEntityTypes.Add(DataModelEntityType.Dimension);

        if (!Options.ShowGeneralEntities)
            HiddenEntityTypes.Add(DataModelEntityType.General);

        if (!Options.ShowAggregates)
            HiddenEntityTypes.Add(DataModelEntityType.Aggregate);

        if (!Options.ShowStatusTrackingSatellites)
            HiddenEntityTypes.Add(DataModelEntityType.StatusTrackingSatellite);

        // Fails only when every vault type is hidden; Fact, Dimension, General and Aggregate are
        // not part of this test.
        if (!Options.ShowHubs && !Options.ShowLinks && !Options.ShowSatellites && !Options.ShowPointInTimeTables &&
            !Options.ShowBridgeTables && !Options.ShowStatusTrackingSatellites)
        {
            return false;
        }

        return true;
    }
}

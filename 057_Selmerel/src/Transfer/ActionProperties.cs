using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Shared properties of a flow action, copied between instances by SetProperties.
/// </summary>
[Serializable]
public class ActionProperties : FlowDocumentItemObject, INamed
{

    #region Fields

    private string _Name;
    private NodeBoundsInfo _NodeBounds = NodeBoundsInfo.Default;
    private FlowActionRole _SourceActionRole;
    private SharedResourceFilePath _SharedItemPath = new SharedResourceFilePath();
    /// <summary>
    /// Public field; SetProperties copies only its SharedConnectionName into the existing instance.
    /// </summary>
    public DocumentSpecificItemData DocumentItemData = new DocumentSpecificItemData();
    #endregion Fields

    #region Constructors

    public ActionProperties()
    {
        // Each new instance gets a fresh id, while the copy constructor takes the id of the
        // source.
        ActionId = Guid.NewGuid();
    }
    public ActionProperties(ActionProperties other)
    {
        SetProperties(other);
    }

    #endregion

    #region Public Properties


    public string SharedRefreshError { get; set; }
    public Guid ActionId { get; set; }

    /// <summary>
    /// A unique identifier for every item instance. Two items can have the same name, but they can never
    /// have the same unique GUID.
    /// </summary>
    [XmlIgnore]
    public override Guid UniqueId
    {
        get => ActionId;
        set => ActionId = value;
    }

    public SharedResourceFilePath SharedItemPath
    {
        get => _SharedItemPath;

        set => _SharedItemPath = value;
    }

    /// <summary>
    /// Name of inbound query as it is
    /// required by the DataflowType json parser
    /// </summary>
    [XmlIgnore]
    internal string InboundName { get; private set; }

    public string ActionTemplateName { get; set; }

    public string Description { get; set; }

    public NodeBoundsInfo NodeBounds
    {
        get => _NodeBounds;
        set => _NodeBounds = value;
    }

    /// <summary>
    /// Checks if the item has a source role of Singleton
    /// </summary>
    [XmlIgnore]
    public bool IsSingleton
    {
        get => SourceActionRole == FlowActionRole.Singleton;
        // Setting false leaves the role unchanged, unlike the other role flags, which reset to
        // Regular.
        set => SourceActionRole = value ? FlowActionRole.Singleton : SourceActionRole;
    }

    /// <summary>
    /// Is this item a loop context
    /// </summary>
    [XmlIgnore]
    public bool IsLoop
    {
        // A self-contained loop also counts as a loop, but setting true always stores Loop.
        get => SourceActionRole is FlowActionRole.Loop or FlowActionRole.SelfContainedLoop;
        set => SourceActionRole = value ? FlowActionRole.Loop : FlowActionRole.Normal;
    }

    /// <summary>
    /// Checks if the item has a source role of Skip
    /// </summary>
    public bool IsSkip
    {
        get => SourceActionRole == FlowActionRole.Skip;
        set => SourceActionRole = value ? FlowActionRole.Skip : FlowActionRole.Normal;
    }

    /// <summary>
    /// Is this item a KeyLookup input
    /// </summary>
    [XmlIgnore]
    public bool IsOutsideInput
    {
        get => SourceActionRole == FlowActionRole.OutsideInput;
        set => SourceActionRole = value ? FlowActionRole.OutsideInput : FlowActionRole.Normal;
    }


    /// <summary>
    /// Defines if the <see cref="FlowDocumentItem" /> is hidden from the Layout
    /// </summary>
    public bool IsHidden { get; set; }

    /// <summary>
    /// The function 'IsContext' is used to determine if a specific flow item is a context flow item.
    /// </summary>
    /// <value>
    /// The value of the `IsContext` variable.
    /// </value>
    [XmlIgnore]
    public virtual bool IsContext { get; private set; }

    /// <summary>
    /// Gets or sets the role of source. Reader, Writer, Processor, etc.
    /// </summary>
    public virtual FlowActionRole SourceActionRole
    {
        get => _SourceActionRole;
        set => _SourceActionRole = value;
    }

    /// <summary>
    /// If true, pushdown will not be used in a query mode for a dataflow that contains query.
    /// Used when source query contains custom aggregations and the dataflow is intended to be pushed down
    /// </summary>
    public bool DoNotPushdown { get; set; }

    /// <summary>
    /// Name of MetaObject to use as method base name.
    /// </summary>
    public virtual string Name
    {
        get => _Name;
        // Also refreshes InboundName, so both stay in step when the name changes.
        set
        {
            _Name = value;
            // For a name of Orders this gives Inbound_Orders.
            InboundName = "Inbound_" + _Name;
        }
    }
    #endregion Public Properties

    #region Serialization

    /// <summary>
    /// Copies the path into a new SharedResourceFilePath so the two instances do not share it;
    /// IsHidden is not copied.
    /// </summary>
    public void SetProperties(ActionProperties other)
    {
        Name = other.Name;
        ActionId = other.ActionId;
        ActionTemplateName = other.ActionTemplateName;
        Description = other.Description;
        NodeBounds = other.NodeBounds;
        SourceActionRole = other.SourceActionRole;
        SharedItemPath = new SharedResourceFilePath(other.SharedItemPath);
        SharedRefreshError = other.SharedRefreshError;
        DocumentItemData.SharedConnectionName = other.DocumentItemData.SharedConnectionName;
        DoNotPushdown = other.DoNotPushdown;
    }

    #endregion Serialization
}

public class DocumentSpecificItemData
{
    public bool SharingConnection { get; set; }
    public string SharedConnectionName { get; set; }
    public bool ShareConnectionInstanceAmongDestinations { get; set; }

}

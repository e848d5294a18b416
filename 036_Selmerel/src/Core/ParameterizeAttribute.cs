using System.Runtime.CompilerServices;

namespace Selmerel.Core;

/// <summary>
/// Order defaults to the caller's source line number, so properties appear in declaration order
/// unless an order is given.
/// </summary>
public class ParameterizeAttribute : Attribute, IParameterAttribute
{
    /// <summary>
    /// Create a Parameterization attribute for a property.
    /// </summary>
    /// <param name="order">Ordering of the properties. Defaults to the order the attribute appears in code.</param>
    /// <param name="parameterOrder">The ordering under its other name; when given it wins over order.</param>
    public ParameterizeAttribute([CallerLineNumber] int order = 0, int parameterOrder = 0)
    {
        Order = parameterOrder != 0 ? parameterOrder : order;
    }


    public int Order { get; set; }

    /// <summary>
    /// The order under its other name.
    /// </summary>
    public int DisplayIndex { get => Order; set => Order = value; }

    /// <summary>
    /// Create a Parameterization attribute for a property whose value is of the given kind.
    /// </summary>
    public ParameterizeAttribute(ParameterValueType valueType, [CallerLineNumber] int order = 0)
    {
        ValueType = valueType;
        Order = order;
    }

    /// <summary>
    /// Create a Parameterization attribute for a property with the given options.
    /// </summary>
    public ParameterizeAttribute(ParameterizeOption options, [CallerLineNumber] int order = 0)
    {
        Options = options;
        Order = order;
    }

    /// <summary>
    /// Options of the parameter.
    /// </summary>
    public ParameterizeOption Options { get; set; }

    /// <summary>
    /// Create a Parameterization attribute for a property labelled by the given key (a string id or
    /// another named value).
    /// </summary>
    public ParameterizeAttribute(object label, [CallerLineNumber] int order = 0)
    {
        ParameterLabel = label?.ToString();
        Order = order;
    }

    /// <summary>
    /// Whether the value is part of a file path.
    /// </summary>
    public bool IsPathPart { get; set; }

    /// <summary>
    /// Create a Parameterization attribute for a property.
    /// </summary>
    /// <param name="parameterLabel">Name of the parameter for the UI.</param>
    public ParameterizeAttribute(string parameterLabel)
    {
        ParameterLabel = parameterLabel;
    }

    /// <summary>
    /// Create a Parameterization attribute for a property, with its UI label, description, entry
    /// kind and the property that holds its key.
    /// </summary>
    public ParameterizeAttribute(string Label, string Description = null,
        NodeEntryKind ParameterEntryKind = NodeEntryKind.Value, string TargetKeyProperty = null,
        [CallerLineNumber] int order = 0)
    {
        ParameterLabel = Label;
        this.Description = Description;
        this.ParameterEntryKind = ParameterEntryKind;
        this.TargetKeyProperty = TargetKeyProperty;
        Order = order;
    }

    /// <summary>
    /// Name of the parameter as it should appear in the UI.
    /// </summary>
    public string ParameterLabel { get; set; }

    /// <summary>
    /// How the value is entered in the UI.
    /// </summary>
    public NodeEntryKind ParameterEntryKind { get; set; }

    /// <summary>
    /// Name of the property that holds the key this value belongs to.
    /// </summary>
    public string TargetKeyProperty { get; set; }

    /// <summary>
    /// Description of the parameter.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Whether the parameter value should be masked on the UI or not.
    /// Masked fields are encrypted.
    /// </summary>
    public bool IsMasked { get; set; }

    /// <summary>
    /// Whether the parameter is required on the UI or not.
    /// </summary>
    public bool Required { get; set; }

    /// <summary>
    /// File reference type: i.e. whether the parameter value is a SourceFile or DestinationFile.
    /// </summary>
    public ParameterValueType ValueType { get; set; }

    /// <summary>
    /// Indicates whether the parameter can be set to a variable via interpolation syntax.
    /// </summary>
    public bool SupportsInterpolation { get; set; }

    /// <summary>
    /// Name of the property where values for this parameter comes from, used for selection lists.
    /// </summary>
    public string ItemsSourceMember { get; set; }

    /// <summary>
    /// Name of the category the property will appear under in the UI.
    /// </summary>
    public string Category { get; set; }

    /// <summary>
    /// Indicates whether the property should be considered as visible or not in the UI.
    /// </summary>
    public bool Visible { get; set; } = true;

    /// <summary>
    /// Name under which the parameter is exposed.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Whether the parameter is read (Input) or reported back (Output).
    /// </summary>
    public System.Data.ParameterDirection Direction { get; set; }

    /// <summary>
    /// Number of the group of parameters this one belongs to.
    /// </summary>
    public int Group { get; set; }
}

using System.Runtime.CompilerServices;

namespace Selmerel.Core;

/// <summary>
/// Represents an attribute that is used to parameterize containers.
/// </summary>
public class ParameterContainerAttribute : Attribute, IParameterAttribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterContainerAttribute"/> class with the specified order.
    /// </summary>
    /// <param name="order">The order of the parameter container.</param>
    /// <param name="parameterOrder">The order under its other name; when given it wins over order.</param>
    public ParameterContainerAttribute([CallerLineNumber] int order = 0, int parameterOrder = 0)
    {
        Order = parameterOrder != 0 ? parameterOrder : order;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterContainerAttribute"/> class with the specified parameter label and order.
    /// </summary>
    /// <param name="parameterLabel">The parameter label.</param>
    /// <param name="order">The order of the parameter container.</param>
    public ParameterContainerAttribute(string parameterLabel, [CallerLineNumber] int order = 0)
    {
        ParameterLabel = parameterLabel;
        Order = order;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterContainerAttribute"/> class with the specified name, UI label and description.
    /// </summary>
    /// <param name="name">The name of the parameter container.</param>
    /// <param name="Label">The parameter label.</param>
    /// <param name="Description">The description of the parameter container.</param>
    /// <param name="order">The order of the parameter container.</param>
    public ParameterContainerAttribute(string name, string Label, string Description = null, [CallerLineNumber] int order = 0)
    {
        Name = name;
        ParameterLabel = Label;
        this.Description = Description;
        Order = order;
    }

    /// <summary>
    /// Gets or sets the name of the parameter container.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the parameter container.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the parameter container has a label in UI.
    /// </summary>
    public bool NoLabel { get; set; }

    /// <summary>
    /// Gets or sets the label of the parameter.
    /// </summary>
    public string ParameterLabel { get; set; }

    /// <summary>
    /// Gets or sets the order of the parameter container.
    /// </summary>
    public int Order { get; set; }

    /// <summary>
    /// The order under its other name.
    /// </summary>
    public int DisplayIndex { get => Order; set => Order = value; }

    /// <summary>
    /// The label under its other name.
    /// </summary>
    public string DisplayLabel { get => ParameterLabel; set => ParameterLabel = value; }

    /// <summary>
    /// Gets or sets a value indicating whether the attribute is in the expanded position when visualized in UI
    /// </summary>
    public bool IsExpanded { get; set; }
}

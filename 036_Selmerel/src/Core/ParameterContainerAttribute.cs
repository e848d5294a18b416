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
    public ParameterContainerAttribute([CallerLineNumber] int order = 0)
    {
        Order = order;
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
    /// Gets or sets a value indicating whether the attribute is in the expanded position when visualized in UI
    /// </summary>
    public bool IsExpanded { get; set; }
}

namespace Selmerel.Core;

public interface IMetaElementWithComposite : IMetaElement
{
    /// <summary>
    /// Indicates that a field is a composite of N, C, S,
    /// and what type of N, c or S
    /// </summary>
    CompositeDataType CompositeType { get; set; }

    /// <summary>
    /// Indicates that the date dataype is a composite of
    /// time and day
    /// </summary>
    CompositeDataComponentType CompositeComponentType { get; set; }
}

namespace Selmerel.Core;

public interface IMetaElementWithFormat : IMetaElement
{
    /// <summary>
    /// Indicates the format that a text element takes
    /// Date, Time, or DateTime
    /// </summary>
    string Format { get; }
}

namespace Selmerel.Core;

public interface IMetaElementWithChoiceList : IMetaElement
{

    /// <summary>
    /// Indicates whether or not the instance has choices
    /// </summary>
    bool HasChoices { get; }

    /// <summary>
    /// Read together with HasChoices.
    /// </summary>
    string[] Choices { get; }

}

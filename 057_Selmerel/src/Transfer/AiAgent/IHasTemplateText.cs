namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents an object containing a template definition
/// </summary>
public interface IHasTemplateText
{
    /// <summary>
    /// Whether the template text can be empty.
    /// AgentNode has an empty template text on its IHasTemplateText slot
    /// since its logic emits what the LLM transmits. A subset of the SetValue
    /// template will be empty, the one not activated by its PropertiesDropDown.
    /// </summary>
    bool CanTemplateBeEmpty { get; }

    /// <summary>
    /// The tempalte associated with this node.
    /// </summary>
    AiTemplate Template { get; set; }
}

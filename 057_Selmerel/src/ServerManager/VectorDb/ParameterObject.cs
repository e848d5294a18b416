namespace Selmerel.ServerManager.VectorDb;

/// <summary>
/// The description of one parameter (setting) of an action template, as stored with the template
/// in its parameters JSON and as listed for item data properties.
/// </summary>
public class ParameterObject
{
    public string Name { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Name of the parameter's type, e.g. "String" or "SortKeyList".
    /// </summary>
    public string Type { get; set; }
}

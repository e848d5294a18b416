/*
 * A serializable pair of a field name and its value, both strings.
 */
namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class AutoLayoutFieldModel
{
    public string Name { get; set; }
    public string Value { get; set; }
}

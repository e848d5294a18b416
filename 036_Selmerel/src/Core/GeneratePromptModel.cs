/*
 * Plain holder of two strings, Tools and Description, with no validation.
 */
namespace Selmerel.Core;

public class GeneratePromptModel
{
    public string Tools { get; set; }
    public string Description { get; set; }
}

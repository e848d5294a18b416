/*
 * Pairs one request object with a list of category names, both created empty rather than null.
 */
namespace Selmerel.Core.CommonAIModels;

public class CapiEndpoints
{
    public CapiRequest CapiRequest { get; set; } = new();
    public List<string> Categories { get; set; } = new();
}

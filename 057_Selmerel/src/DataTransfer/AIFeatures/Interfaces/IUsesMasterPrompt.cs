namespace Selmerel.DataTransfer.AIFeatures.Interfaces;

/// <summary>
/// Marks an AI flow step that can be given a master prompt; the editors enable their
/// master-prompt option only for such steps.
/// </summary>
public interface IUsesMasterPrompt
{
}

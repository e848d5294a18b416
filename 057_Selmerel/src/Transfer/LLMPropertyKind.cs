/*
 * Separates LLM properties for inference from those for fine-tuning.
 */
namespace Selmerel.Transfer
{
    public enum LLMPropertyKind
    {
        Inference,
        Finetune
    }
}

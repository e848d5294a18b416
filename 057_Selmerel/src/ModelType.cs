/// <summary>
/// Whether an OpenAI LLM generation uses one of the base models or a fine-tuned model of the
/// account.
/// </summary>
public enum ModelType
{
    UseDefaultModels,
    UseFinetunedModels
}

/*
 * Concrete fine-tuning property sets, one per supported base model. Each fixes LLMType, Name and
 * Model_Path through read-only overrides, and its constructor replaces the base defaults for
 * learning rate and epochs. The base defaults are 2e-2 and 100; for example, LLMPythia ends up
 * with 0.1 and 300, while BatchSize stays at the base default of 10.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

[Serializable]
public class LLMFalcon : LLMPropertiesBase
{
    /// <summary>
    /// Runs after the base constructor and initializers, so these values win over the base's 2e-2
    /// learning rate and 100 epochs.
    /// </summary>
    public LLMFalcon()
    {
        LearningRate = 0;
        Epochs = 200;
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public override HuggingFaceLLM LLMType => HuggingFaceLLM.Falcon7B;

    public override string Name => "falcon";
    public override string Model_Path => "tiiuae/falcon-7b";
}

[Serializable]
public class LLMPythia : LLMPropertiesBase
{
    public LLMPythia()
    {
        LearningRate = 0.1;
        Epochs = 300;
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public override HuggingFaceLLM LLMType => HuggingFaceLLM.Pythia12B;

    public override string Name => "pythia-12b";
    public override string Model_Path => "EleutherAI/pythia-12b-deduped";
}

[Serializable]
public class LLMGptJ : LLMPropertiesBase
{
    public LLMGptJ()
    {
        LearningRate = 0.6;
        Epochs = 400;
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public override HuggingFaceLLM LLMType => HuggingFaceLLM.GPTJ;

    public override string Name => "gptj";
    public override string Model_Path => "philschmid/gpt-j-6B-fp16-sharded";
}

public class LLMLlama : LLMPropertiesBase
{
    public LLMLlama()
    {
        LearningRate = 0.6;
        Epochs = 400;
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public override HuggingFaceLLM LLMType => HuggingFaceLLM.Llama7B;

    public override string Name => "llama-2";
    public override string Model_Path => "NousResearch/Llama-2-7b-hf";
}

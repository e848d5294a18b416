/*
 * Translates a model name given as text into a model identifier string. The text is parsed
 * case-insensitively into the nested TogetherAI enum, and a switch maps each member to its
 * identifier. Text that does not parse throws ArgumentException, and a parsed value with no switch
 * arm throws ArgumentOutOfRangeException.
 */
using System.ComponentModel;

/// <summary>
/// Static holder for the enum and its lookup; it is not itself an enum despite its name.
/// </summary>
public static class TogetherAIModelsEnum
{
    /// <summary>
    /// Accepts a member name in any casing or a numeric string, because Enum.TryParse accepts both;
    /// every value it returns comes from the switch below.
    /// </summary>
    public static string EnumToString(string enumName)
    {
        // For example, "7" parses to the eighth member and maps through its arm, while "99" also
        // parses, as an undefined value, and falls to the discard case. Null, empty and unknown
        // names fail to parse, and so does an identifier string itself, since member names use
        // underscores where identifiers use slashes, dashes and dots.
        if (Enum.TryParse(enumName, ignoreCase: true, out TogetherAI model))
        {
            // EnumToString takes its strings from this switch and never from the Description
            // attributes on the enum members.
            return model switch
            {
                TogetherAI.Databricks_Dbrx_Instruct => "databricks/dbrx-instruct",
                TogetherAI.DeepSeek_R1 => "deepseek-ai/DeepSeek-R1",
                TogetherAI.DeepSeek_R1_Distill_Llama_70B => "deepseek-ai/DeepSeek-R1-Distill-Llama-70B",
                TogetherAI.DeepSeek_R1_Distill_Llama_70B_Free => "deepseek-ai/DeepSeek-R1-Distill-Llama-70B-free",
                TogetherAI.DeepSeek_R1_Distill_Qwen_1_5B => "deepseek-ai/DeepSeek-R1-Distill-Qwen-1.5B",
                TogetherAI.DeepSeek_R1_Distill_Qwen_14B => "deepseek-ai/DeepSeek-R1-Distill-Qwen-14B",
                TogetherAI.DeepSeek_V3 => "deepseek-ai/DeepSeek-V3",
                TogetherAI.Gemma_2_27B_It => "google/gemma-2-27b-it",
                TogetherAI.Gemma_2_9B_It => "google/gemma-2-9b-it",
                TogetherAI.Gemma_2B_It => "google/gemma-2b-it",
                TogetherAI.Gryphe_MythoMax_L2_13B => "Gryphe/MythoMax-L2-13b",
                TogetherAI.Gryphe_MythoMax_L2_13B_Lite => "Gryphe/MythoMax-L2-13b-Lite",
                TogetherAI.Llama_2_13B_Chat_Hf => "meta-llama/Llama-2-13b-chat-hf",
                TogetherAI.Llama_2_7B_Chat_Hf => "meta-llama/Llama-2-7b-chat-hf",
                TogetherAI.Llama_3_70B_Chat_Hf => "meta-llama/Llama-3-70b-chat-hf",
                TogetherAI.Llama_3_8B_Chat_Hf => "meta-llama/Llama-3-8b-chat-hf",
                TogetherAI.Llama_3_2_11B_Vision_Instruct_Turbo => "meta-llama/Llama-3.2-11B-Vision-Instruct-Turbo",
                TogetherAI.Llama_3_2_3B_Instruct_Turbo => "meta-llama/Llama-3.2-3B-Instruct-Turbo",
                TogetherAI.Llama_3_2_90B_Vision_Instruct_Turbo => "meta-llama/Llama-3.2-90B-Vision-Instruct-Turbo",
                TogetherAI.Llama_3_3_70B_Instruct_Turbo => "meta-llama/Llama-3.3-70B-Instruct-Turbo",
                TogetherAI.Llama_3_3_70B_Instruct_Turbo_Free => "meta-llama/Llama-3.3-70B-Instruct-Turbo-Free",
                TogetherAI.Llama_Guard_3_8B => "meta-llama/Meta-Llama-3-8B-Instruct-Turbo",
                TogetherAI.Mistral_7B_Instruct_v0_1 => "mistralai/Mistral-7B-Instruct-v0.1",
                TogetherAI.Mistral_7B_Instruct_v0_2 => "mistralai/Mistral-7B-Instruct-v0.2",
                TogetherAI.Mistral_7B_Instruct_v0_3 => "mistralai/Mistral-7B-Instruct-v0.3",
                TogetherAI.Mistral_Small_24B_Instruct_2501 => "mistralai/Mistral-Small-24B-Instruct-2501",
                TogetherAI.Nous_Hermes_2_Mixtral_8x7B_DPO => "NousResearch/Nous-Hermes-2-Mixtral-8x7B-DPO",
                TogetherAI.Qwen_Qwen2_72B_Instruct => "Qwen/Qwen2-72B-Instruct",
                TogetherAI.Qwen_Qwen2_VL_72B_Instruct => "Qwen/Qwen2-VL-72B-Instruct",
                TogetherAI.Qwen_Qwen2_5_72B_Instruct_Turbo => "Qwen/Qwen2.5-72B-Instruct-Turbo",
                TogetherAI.Qwen_Qwen2_5_7B_Instruct_Turbo => "Qwen/Qwen2.5-7B-Instruct-Turbo",
                TogetherAI.Qwen_Qwen2_5_Coder_32B_Instruct => "Qwen/Qwen2.5-Coder-32B-Instruct",
                TogetherAI.Qwen_QwQ_32B_Preview => "Qwen/QwQ-32B-Preview",
                _ => throw new ArgumentOutOfRangeException(nameof(model), model, null)
            };
        }
        // Reached only when parsing fails; an out-of-range numeric string parses successfully and
        // throws from the switch instead.
        throw new ArgumentException("Invalid enum name: " + enumName, nameof(enumName));
    }

    /// <summary>
    /// Members carry no explicit values, so each one's number is its position counting from zero;
    /// inserting or reordering members changes what a numeric string passed to EnumToString
    /// selects.
    /// </summary>
    public enum TogetherAI
    {
        /// <summary>
        /// The Description attribute here is the System.ComponentModel one; each member's
        /// description text matches the string its switch arm returns.
        /// </summary>
        [Description("databricks/dbrx-instruct")]
        Databricks_Dbrx_Instruct,

        [Description("deepseek-ai/DeepSeek-R1")]
        DeepSeek_R1,

        [Description("deepseek-ai/DeepSeek-R1-Distill-Llama-70B")]
        DeepSeek_R1_Distill_Llama_70B,

        [Description("deepseek-ai/DeepSeek-R1-Distill-Llama-70B-free")]
        DeepSeek_R1_Distill_Llama_70B_Free,

        [Description("deepseek-ai/DeepSeek-R1-Distill-Qwen-1.5B")]
        DeepSeek_R1_Distill_Qwen_1_5B,

        [Description("deepseek-ai/DeepSeek-R1-Distill-Qwen-14B")]
        DeepSeek_R1_Distill_Qwen_14B,

        [Description("deepseek-ai/DeepSeek-V3")]
        DeepSeek_V3,

        [Description("google/gemma-2-27b-it")]
        Gemma_2_27B_It,

        [Description("google/gemma-2-9b-it")]
        Gemma_2_9B_It,

        [Description("google/gemma-2b-it")]
        Gemma_2B_It,

        [Description("Gryphe/MythoMax-L2-13b")]
        Gryphe_MythoMax_L2_13B,

        [Description("Gryphe/MythoMax-L2-13b-Lite")]
        Gryphe_MythoMax_L2_13B_Lite,

        [Description("meta-llama/Llama-2-13b-chat-hf")]
        Llama_2_13B_Chat_Hf,

        [Description("meta-llama/Llama-2-7b-chat-hf")]
        Llama_2_7B_Chat_Hf,

        [Description("meta-llama/Llama-3-70b-chat-hf")]
        Llama_3_70B_Chat_Hf,

        [Description("meta-llama/Llama-3-8b-chat-hf")]
        Llama_3_8B_Chat_Hf,

        [Description("meta-llama/Llama-3.2-11B-Vision-Instruct-Turbo")]
        Llama_3_2_11B_Vision_Instruct_Turbo,

        [Description("meta-llama/Llama-3.2-3B-Instruct-Turbo")]
        Llama_3_2_3B_Instruct_Turbo,

        [Description("meta-llama/Llama-3.2-90B-Vision-Instruct-Turbo")]
        Llama_3_2_90B_Vision_Instruct_Turbo,

        [Description("meta-llama/Llama-3.3-70B-Instruct-Turbo")]
        Llama_3_3_70B_Instruct_Turbo,

        [Description("meta-llama/Llama-3.3-70B-Instruct-Turbo-Free")]
        Llama_3_3_70B_Instruct_Turbo_Free,

        [Description("meta-llama/Meta-Llama-3-8B-Instruct-Turbo")]
        Llama_Guard_3_8B,

        [Description("mistralai/Mistral-7B-Instruct-v0.1")]
        Mistral_7B_Instruct_v0_1,

        [Description("mistralai/Mistral-7B-Instruct-v0.2")]
        Mistral_7B_Instruct_v0_2,

        [Description("mistralai/Mistral-7B-Instruct-v0.3")]
        Mistral_7B_Instruct_v0_3,

        [Description("mistralai/Mistral-Small-24B-Instruct-2501")]
        Mistral_Small_24B_Instruct_2501,

        [Description("NousResearch/Nous-Hermes-2-Mixtral-8x7B-DPO")]
        Nous_Hermes_2_Mixtral_8x7B_DPO,

        [Description("Qwen/Qwen2-72B-Instruct")]
        Qwen_Qwen2_72B_Instruct,

        [Description("Qwen/Qwen2-VL-72B-Instruct")]
        Qwen_Qwen2_VL_72B_Instruct,

        [Description("Qwen/Qwen2.5-72B-Instruct-Turbo")]
        Qwen_Qwen2_5_72B_Instruct_Turbo,

        [Description("Qwen/Qwen2.5-7B-Instruct-Turbo")]
        Qwen_Qwen2_5_7B_Instruct_Turbo,

        [Description("Qwen/Qwen2.5-Coder-32B-Instruct")]
        Qwen_Qwen2_5_Coder_32B_Instruct,

        /// <summary>
        /// This is the last member, at position 32, so numeric strings from 0 to 32 select a
        /// member, while larger or negative numbers parse to values that reach the switch's discard
        /// case.
        /// </summary>
        [Description("Qwen/QwQ-32B-Preview")]
        Qwen_QwQ_32B_Preview,
    }
}

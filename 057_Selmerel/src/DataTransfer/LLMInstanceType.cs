/*
 * Model sizes, each tagged through EnumDescription with an instance-type string. Llama13B,
 * Falcon7B and Mistral7B share ml.g5.12xlarge.
 */
using Selmerel.Core;
namespace Selmerel.DataTransfer;

public enum LLMInstanceType
{
    [EnumDescription("ml.g5.4xlarge")]
    Llama7B,
    [EnumDescription("ml.g5.12xlarge")]
    Llama13B,
    [EnumDescription("ml.g5.12xlarge")]
    Falcon7B,
    [EnumDescription("ml.p4d.24xlarge")]
    Falcon40B,
    [EnumDescription("ml.g5.12xlarge")]
    Mistral7B
}

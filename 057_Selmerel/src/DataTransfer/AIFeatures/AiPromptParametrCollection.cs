/*
 * Named list of prompt parameters that adds nothing to its base list type.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiPromptParametrCollection : NamedObjectList<AiPromptParameter>
    {
    }
}

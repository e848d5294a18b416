/*
 * Run modes for an AI flow; Normal is 0 and the default.
 */
namespace Selmerel.Core
{
    public enum AiFlowRunType
    {
        Normal,
        Test
    }
}

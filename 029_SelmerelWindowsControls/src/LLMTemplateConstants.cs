/*
 * Shared string keys and node names for LLM templates, plus two node indexes. Most values equal
 * their member names; Default is lowercase "default", and the layout and prompts node names drop
 * the "LayoutNode" and "Node" suffixes.
 */
namespace Selmerel.WindowsControls
{
    public static class LLMTemplateConstants
    {
        public const string LLMGenerate = "LLMGenerate";

        public const string ActualHeight = "ActualHeight";

        public const string ActualWidth = "ActualWidth";

        public const string Prompt = "Prompt";

        public const string LLMTemplate = "LLMTemplate";

        public const string LLM = "LLM";

        public const string Default = "default";

        public const string Properties = "Properties";

        public const string InputLayoutNode = "Input";

        public const string OutputLayoutNode = "Output";

        public const string PromptsNode = "Prompts";

        /// <summary>
        /// Both indexes are const, so callers compile in 1 and 2; changing them requires rebuilding
        /// those callers.
        /// </summary>
        public const int ParentNodeIndex = 1;

        public const int PromptNodeIndex = 2;
    }
}

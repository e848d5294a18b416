/*
 * Holds fixed strings, colours, sizes and messages for the chat bot tool window. The colours are
 * hex RGB strings. The width and height values are ints, and the label font size is a float in the
 * font's units.
 */
namespace Selmerel.QueryEditor.GitBookChatBot
{
    public static class GitBookChatBotConstant
    {
        /// <summary>
        /// Key text used to find or name the home panel element.
        /// </summary>
        public const string HomePanel = "homePanel";
        public const string LightBlueBackgroundColor = "#eff3fb";
        public const string DarkBlueTextColor = "#224385";
        public const string DarkBlackTextColor = "#060606";
        public const string DefaultBlueGreyBorderColor = "#D4DBE9";
        public const string LoadingGreyBorderColor = "#DFDFDF";
        public const string LoadingPanelGreyColor = "#F2F2F2";
        /// <summary>
        /// These two texts are shown to the user as replies and prompts, not used as keys.
        /// </summary>
        public const string AnyOtherQuestionText = "Can I assist you with any other question?";
        public const string NoAiResponseMessage = "It sounds like I am not able to answer that. Can you rephrase your question.";
        public const string OpenSansFontFamily = "Open Sans";
        /// <summary>
        /// Lower-case response text, kept as it stands for comparison with a rate-limit reply.
        /// </summary>
        public const string RateLimitExceedResponse = "api rate limit exceeded";
        public const string AllVersions = "All versions";
        public const string ChatBoxTableLayoutPanelResource = "chatBoxTableLayoutPanelResource";
        public const string TransparentTextBoxStyle = "TransparentTextBoxStyle";
        /// <summary>
        /// A char, not a string, so it can be passed where a single separator character is
        /// expected.
        /// </summary>
        public const char NextLineString = '\n';
        public const float DefaultLabelFontSize = 10f;
        public const int GitBookChatBotToolWindowWidth = 470;
        public const int NoteLabelWidth = 390;
        public const int NoteLabelHeight = 40;
        public const string QuestionMark = "?";
    }
}

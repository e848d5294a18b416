/*
 * Describes one expression: the constructor fixes its text, position and array flag, while
 * ErrorMessage and LangMessageInfo stay null until a caller assigns them.
 */
using Selmerel.Core;

namespace Selmerel.Parser
{
    public class ExpressionInfo
    {
        public ExpressionInfo(string expressionText, TextPosition position , bool isArray)
        {
            ExpressionText = expressionText;
            Position = position;
            IsArray = isArray;
        }
        public string ExpressionText { get; set; }
        public TextPosition Position { get; set; }
        public bool IsArray { get; set; }
        public string ErrorMessage { get; set; }
        public LangMessageInfo LangMessageInfo { get; set; }
    }
}

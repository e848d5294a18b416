/*
 * Fills and shows the editor's parameter-info popup for a function call. It starts from the
 * function-name token and checks that the next token is an opening parenthesis and that the
 * interpreter knows the name. It then adds one tip for each function with that exact name and
 * opens the popup just past the parenthesis. Every early return leaves the popup hidden.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class EditorFunctionBuilder : EditorHelper
    {
        private readonly NetInterpreter Interpreter;

        public EditorFunctionBuilder(LanguageEditorManager manager, NetInterpreter interpreter) : base(manager)
        {
            this.Interpreter = interpreter;
        }

        public void ShowFunctionIntelliPrompt(LexerToken functionToken)
        {
            // Any visible popup is hidden first, so a stale tip never stays up when the method
            // returns early.
            if (this.editor.IntelliPrompt.ParameterInfo.Visible)
                this.editor.IntelliPrompt.ParameterInfo.Hide();
            // A missing Next token falls back to 0, and an offset of 0 is treated as having no
            // following token.
            var startOffset = functionToken.EditorInfo.Next?.TextRange.StartOffset ?? 0;

            if (startOffset == 0)
                return;

            var parenToken = GetStartParenthesisToken(functionToken);
            if (parenToken == null) return;

            // The popup is anchored after the parenthesis. If '(' has an EndOffset of 4, the popup
            // is shown at offset 5.
            startOffset = parenToken.TextRange.EndOffset;

            this.editor.IntelliPrompt.ParameterInfo.Hide();
            this.editor.IntelliPrompt.ParameterInfo.Info.Clear();

            if (!IsFunction(functionToken.Text)) return;

            this.CreateFunctionInfoTips(functionToken.Text);
			
            editor.IntelliPrompt.ParameterInfo.Show(startOffset + 1);
        }

        private bool IsFunction(string token)
        {
            // Only whether GetFunction returns at least one match matters here. Its second
            // argument is passed as true.
            return Interpreter.Functions.GetFunction(token, true).FirstOrDefault() != null;
        }

        private LexerToken GetStartParenthesisToken(LexerToken functionToken)
        {
            if (functionToken.EditorInfo.Next == null ||
                functionToken.EditorInfo.Next.Kind != LexerTokenKind.StartParenthesis) return null;
            return functionToken.EditorInfo.Next;
        }

        private void CreateFunctionInfoTips(string functionName)
        {
            foreach (IMetaFunction function in this.Interpreter.Functions)
            {
                // The name comparison is exact and case-sensitive, so each overload with the same
                // name adds its own tip.
                if (function.Name != functionName) continue;
                AddFunctionOverloadToInfoTip(function);
            }
        }

        private void AddFunctionOverloadToInfoTip(IMetaFunction function)
        {
            // The tip uses markup: the return type name (empty when ReturnType is null), the bold
            // function name, then the parameters. Example: 'Int32 <b>Max</b>(Int32 a, Int32
            // b)<br/>' followed by the description.
            string functionTip = $"{function.ReturnType?.GetUnderlyingNullableType()?.Name} <b>{function.Name}</b>(";
            bool first = true;
            foreach (Parameter param in function.Parameters)
            {
                // Context parameters are left out. The flag first tracks whether a comma is needed
                // before the next parameter that is shown.
                if (param.IsContext) continue;

                if (!first) functionTip += ", ";
                else first = false;
                // DisplayTypeName is used when set. Otherwise the name comes from mapping the .NET
                // type to a DataType.
                functionTip += $"{param.DisplayTypeName ?? param.Type.GetDataTypeForNetType().ToString()} {param.Name}";
            }
            functionTip += ")<br/>";
            functionTip += function.Description;
            this.editor.IntelliPrompt.ParameterInfo.Info.Add(functionTip);
        }
    }
}

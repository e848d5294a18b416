/*
 * Holds one dataflow route condition: its name (Description), a boolean expression, and default
 * and active flags, plus a plain list type for a set of conditions. Verify reports each problem to
 * a FlowDocumentVerifier under the given name rather than throwing, and compiles the expression
 * with the supplied interpreter to check its syntax and return type.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Diagnostics;

namespace Selmerel.Transfer.Dataflow
{
    [DebuggerDisplay("{GetType().Name} {Description} {ExpressionText}")]
    public class DataflowRouteCondition : IExpressionText
    {
        /// <summary>
        /// New conditions start active, while IsDefault starts false.
        /// </summary>
        public DataflowRouteCondition()
        {
            IsActive = true;
        }

        public bool IsDefault { get; set; }

        public void Verify(FlowDocumentVerifier verifier, string name, NetInterpreter interpreter)
        {
            if (string.IsNullOrEmpty(Description))
            {
                verifier.AddMessage(name, Messages.conditionNameIsNotProvided.Text, MessageType.Error);
                // Returns early because the remaining messages embed Description, so an unnamed
                // condition never has its expression checked.
                return;
            }
            else if (Description == "Input")
            {
                // The name "Input" is rejected, but there is no return here, so the expression is
                // still checked and can add a second message.
                verifier.AddMessage(name, string.Format(Messages.ConditionNameCannotBeP0.Text, Description), MessageType.Error);
            }
            else if (!Selmerel.Core.Common.IsValidName(Description))
            {
                verifier.AddMessage(name, string.Format(Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, Description), MessageType.Error);
            }

            if (string.IsNullOrWhiteSpace(ExpressionText))
            {
                verifier.AddMessage(name, string.Format(Messages.ExpressionIsNotDefinedForConditionP0.Text, Description), MessageType.Error);
            }
            else
            {
                try
                {
                    // Compile throws LangException on a bad expression, which the catch below
                    // turns into a message with the parser's text.
                    interpreter.Compile(ExpressionText);
                    // The return type must be exactly typeof(bool), so an expression that compiles
                    // but yields any other type is still reported.
                    if (interpreter.GetReturnType(ExpressionText) != typeof(bool))
                    {
                        verifier.AddMessage(name, string.Format(Messages.ExpressionForConditionP0DoesNotEvaluateToABooleanValue.Text, Description), MessageType.Error);
                    }
                }
                catch (LangException lex)
                {
                    verifier.AddMessage(name, string.Format(Messages.ErrorInExpressionForConditionP0_P1.Text, Description, lex.Message), MessageType.Error);
                }
            }
        }

        public string Description { get; set; }

        public string ExpressionText { get; set; }

        public bool IsActive { get; set; }
    }

    public class DataflowRouteConditionList : List<DataflowRouteCondition>
    {
    }
}

/*
 * WPF binding-group validation for one condition rule. The expression is compiled with the
 * assigned interpreter, and the rule's description must be non-empty and not held by a different
 * rule in the name hash.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using ValidationRule = System.Windows.Controls.ValidationRule;

namespace Selmerel.Controls;

public class IExpressionTextValidationRule : ValidationRule
{
    public NetInterpreter Interpreter { get; set; }

    public Hashtable _NameHash { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // Only the first item of the binding group is checked. Anything that is not an
        // IExpressionText passes.
        if ((value as BindingGroup).Items[0] is not IExpressionText expressionText)
        {
            return ValidationResult.ValidResult;
        }

        // With no interpreter or a blank expression, the name checks are skipped and the rule
        // passes.
        if (Interpreter != null && !string.IsNullOrWhiteSpace(expressionText.ExpressionText))
        {
            try
            {
                // Compiling first means a syntax error is reported before any name problem.
                Interpreter.Compile(expressionText.ExpressionText, false);

                if (string.IsNullOrEmpty(expressionText.Description))
                {
                    throw new TransferException(Messages.ConditionNameCannotBeEmpty.Text);
                }

                // The test compares object references, so a rule matches its own hash entry. For
                // example, with {"A": r1}, r1 named "A" passes, but a different rule r2 named "A"
                // fails.
                if (_NameHash != null && _NameHash.Contains(expressionText.Description) &&
                    (_NameHash[expressionText.Description] as IExpressionText) != expressionText)
                {
                    throw new TransferException(Messages.ConditionNameWasUsedPreviouslyForAnotherCondition.Text);
                }
            }
            catch (TransferException ex)
            {
                return new ValidationResult(false, ex.Message);
            }
            catch (LangException ex)
            {
                // Compile errors carry their text in LangErrorInfo, not in the exception message.
                return new ValidationResult(false, ex.LangErrorInfo.Message);
            }
        }

        return ValidationResult.ValidResult;
    }
}

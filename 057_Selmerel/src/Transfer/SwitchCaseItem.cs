/*
 * Checks the cases of a switch dataflow item before it runs and reports errors and warnings to a
 * FlowDocumentVerifier. SwitchCaseItemList.Verify runs checks across the whole list: duplicate
 * literal case values in Basic mode, and exactly one default case. It then creates a single
 * interpreter from itemData and passes it to each item's Verify. Each item checks which fields are
 * required for the item's mode and warns when both of a value/expression pair are filled. Local
 * functions then compile the item's expressions and check the resulting types against the switch
 * and output fields.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// One switch entry: a literal CaseValue or a CaseExpression to test, and a literal OutputValue
    /// or an OutputExpression to produce, with IsDefault marking the fallback entry.
    /// </summary>
    public class SwitchCaseItem
    {
        /// <summary>
        /// In the shown code Index is used only to say which item a message refers to.
        /// </summary>
        public int Index { get; set; }
        public string CaseValue { get; set; }
        public string CaseExpression { get; set; }
        public string OutputValue { get; set; }
        public string OutputExpression { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Every check runs, so one item can report several errors and warnings. Each message is
        /// filed under itemData.Name, and the interpreter is the one the list creates once and
        /// shares across its items.
        /// </summary>
        public void Verify(DataflowItemDataSwitchCase itemData, NetInterpreter interpreter, FlowDocumentVerifier verifier)
        {
            // In Basic mode a non-default item needs a literal CaseValue; a value made only of
            // whitespace counts as missing.
            if (itemData.Mode is SwitchCaseMode.Basic && !IsDefault && string.IsNullOrWhiteSpace(CaseValue))
            {
                verifier.AddError(itemData.Name, Messages.ItemAtIndexP0IsMissingCaseValueValue.Text, Index);
            }

            // In Enhanced mode either field satisfies the rule.
            if (itemData.Mode is SwitchCaseMode.Enhanced && !IsDefault && string.IsNullOrWhiteSpace(CaseExpression) && string.IsNullOrWhiteSpace(CaseValue))
            {
                verifier.AddError(itemData.Name, Messages.ItemAtIndexP0MustHaveEitherCaseExpressionOrCaseValue.Text, Index);
            }

            // This rule also applies to the default item, which must still produce an output.
            if (string.IsNullOrWhiteSpace(OutputValue) && string.IsNullOrWhiteSpace(OutputExpression))
            {
                verifier.AddError(itemData.Name, Messages.ItemAtIndexP0MustHaveEitherOutputValueOrOutputExpression.Text, Index);
            }

            // The runtime tests CaseValue ?? CaseExpression, so a filled CaseValue hides the
            // expression.
            if (!string.IsNullOrWhiteSpace(CaseValue) && !string.IsNullOrWhiteSpace(CaseExpression))
            {
                verifier.AddWarning(itemData.Name, Strings.ItemAtIndexP0ContainsBothCaseValueAndCaseExpression_OnlyCaseValueWillBeUsed, Index);
            }

            // The runtime picks OutputExpression whenever one was built, ahead of OutputValue.
            if (!string.IsNullOrWhiteSpace(OutputValue) && !string.IsNullOrWhiteSpace(OutputExpression))
            {
                verifier.AddWarning(itemData.Name, Strings.ItemAtIndexP0ContainsBothOutputValueAndOutputExpression_OutputExpressionWillBeUsed, Index);
            }

            // Each local function returns early when its input is blank or the mode does not
            // apply.
            VerifyCaseValue();

            VerifyCaseExpression();

            VerifyOutputExpression();

            VerifyOutputValue();

            void VerifyCaseValue()
            {
                // Literal case values are checked only in Basic mode and only when a switch field
                // name is set.
                if (string.IsNullOrWhiteSpace(CaseValue) || itemData.Mode is not SwitchCaseMode.Basic || string.IsNullOrWhiteSpace(itemData.SwitchFieldName))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(CaseValue) && string.IsNullOrWhiteSpace(CaseExpression) && !IsDefault)
                {
                    verifier.AddError(itemData.Name, Messages.EitherCaseValueOrExpressionMustBeProvidedForNondefaultCases.Text);
                }

                // itemData.VerifyCaseValue returns null when the value is acceptable; otherwise it
                // returns an error message that is added as it stands.
                var message = itemData.VerifyCaseValue(CaseValue, Index);

                if (message is not null)
                {
                    verifier.AddError(itemData.Name, message);
                }
            }

            void VerifyCaseExpression()
            {
                if (string.IsNullOrWhiteSpace(CaseExpression) || itemData.Mode is SwitchCaseMode.Basic)
                {
                    return;
                }

                // A null result means the expression compiled. After a compile error the return
                // type is not inspected.
                string result = interpreter.GetCompileError(CaseExpression, false);

                if (result is not null)
                {
                    verifier.AddError(itemData.Name, Messages.ErrorInCaseExpressionAtIndexP0_P11.Text, Index, result);
                    return;
                }

                var returnedDataType = interpreter.GetReturnDataType(CaseExpression);

                // The runtime casts the case result to bool, so the expression must return
                // DataType.Boolean.
                if (returnedDataType is not DataType.Boolean)
                {
                    verifier.AddError(itemData.Name, Messages.CaseExpressionAtSequenceP0DoesNotReturnABooleanValue.Text, Index);
                }
            }

            void VerifyOutputExpression()
            {
                if (string.IsNullOrWhiteSpace(OutputExpression))
                {
                    return;
                }

                string result = interpreter.GetCompileError(OutputExpression, false);

                if (result is not null)
                {
                    verifier.AddError(itemData.Name, Messages.ErrorInOutputValueExpressionAtIndexP0_P1.Text, Index, result);
                }

                // The expression's return type must be convertible to the output field's data
                // type; the comparison is skipped when there is no output field.
                var outputFieldType = interpreter.GetReturnType(OutputExpression);

                if (itemData.OutputField is not null && !TypeExtensionMethods.CanConvertToType(outputFieldType, itemData.OutputField.FieldDataType))
                {
                    verifier.AddError(itemData.Name, Messages.ValueReturnedByOutputExpressionAtIndexP0IsNotCompatibleWithOutputFieldDataTypeP1.Text, Index, itemData.OutputField.DataType);
                }
            }

            void VerifyOutputValue()
            {
                if (string.IsNullOrWhiteSpace(OutputValue))
                {
                    return;
                }

                var outputField = itemData.OutputField;
                if (outputField is null)
                {
                    return;
                }
                
                // The literal text must parse as the output field's data type; without an output
                // field there is nothing to check it against.
                if (ValueConverter.IsValueValidForType(OutputValue, outputField.FieldDataType, false))
                {
                    return;
                }

                verifier.AddError(itemData.Name, Messages.OutputValueAtItemP0IsNotValidForOutputFieldDataTypeP1.Text, Index, outputField.DataType);
            }
        }
    }

    /// <summary>
    /// Holds every case of one switch item and runs the checks that span items before it checks
    /// each item on its own.
    /// </summary>
    public class SwitchCaseItemList : List<SwitchCaseItem>
    {
        public void Verify(DataflowItemDataSwitchCase itemData, FlowDocumentVerifier verifier)
        {
            
            if (itemData.Mode is SwitchCaseMode.Basic)
            {
                // Blank values are left out of both counts. For example, "1","2","1" gives 3
                // against 2 distinct, which is an error. Distinct uses string equality, so "a" and
                // "A" are not duplicates.
                var caseValuesCount = this.Where(item => !string.IsNullOrWhiteSpace(item.CaseValue)).Select(item => item.CaseValue).Count();
                var distinctCaseValuesCount = this.Where(item => !string.IsNullOrWhiteSpace(item.CaseValue))
                    .Select(item => item.CaseValue).Distinct().Count();
                if (distinctCaseValuesCount != caseValuesCount)
                {
                    verifier.AddError(itemData.Name, Messages.DuplicateItemsFoundInCaseValue.Text);
                }
            }
            
            // With zero defaults the first error is reported, and with two or more the second.
            // Exactly one default passes both.
            if (this.Count(item => item.IsDefault) == 0)
            {
                verifier.AddError(itemData.Name, Messages.DefaultCaseIsMissing.Text);
            }

            if (this.Count(item => item.IsDefault) > 1)
            {
                verifier.AddError(itemData.Name, Messages.MoreThanOneDefaultCasesAreNotAllowed.Text);
            }

            // The interpreter is built once here and reused for every item's expression checks.
            var interpreter = itemData.CreateInterpreter(verifier);

            foreach (var switchItem in this)
            {
                switchItem.Verify(itemData, interpreter, verifier);
            }
        }
    }
}

/*
 * Configures a switch transformation that picks an output value or expression for each record by
 * testing a list of case items in a field layout. A case value is parsed as a query-by-example
 * expression, type-checked against the switch field's data type and turned into an expression over
 * that field. CreateRuntime compiles each item's texts into ExpressionTransformation objects and
 * converts its fixed output value to the output field's type, storing them in a CaseRuntime.
 * Verify numbers the items first, then checks the switch field, the single output field and the
 * items themselves, so item messages can report their positions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Qbe;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Switch action. The layout holds the switch field and exactly one output field, and
    /// SwitchCaseItems hold the cases in order.
    /// </summary>
    [FlowTemplateName("Switch")]
    public class DataflowItemDataSwitchCase : DataflowItemDataExpressionListBaseSingle, IElementLevelPassthruSingleTransformation, IDeterminesProcessorType
    {
        public SwitchCaseItemList SwitchCaseItems { get; set; } = new SwitchCaseItemList();

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // The field properties this action supports in its layout.
                return new[]
                {
                    FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Input,
                    FieldPropertyTypes.Output, FieldPropertyTypes.Variable, FieldPropertyTypes.Expression
                };
            }
        }

        public SwitchCaseMode Mode { get; set; }

        public string SwitchFieldName { get; set; }

        internal BaseField SwitchField
        {
            get
            {
                // Null when SwitchFieldName is blank or names no field in the layout.
                return Layout.Fields.Cast<BaseField>()
                    .FirstOrDefault(item => !string.IsNullOrWhiteSpace(SwitchFieldName) && item.Name == SwitchFieldName);
            }
        }

        public BaseField OutputField
        {
            // The first field marked as output; Verify requires exactly one.
            get { return Layout.Fields.Cast<BaseField>().FirstOrDefault(item => item.IsOutput); }
        }

        /// <summary>
        /// Whether a single processor is used depends on whether the layout has readable elements.
        /// </summary>
        [XmlIgnore] public bool IsSingleProcessor => Layout.HasReadableElements();

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new SwitchCaseProcessor(context, this);
        }

        public string VerifyCaseValue(string expr, int index)
        {
            // Returns null both when the value is valid and when there is nothing to check: a
            // blank value or no switch field.
            var switchField = SwitchField;
            if (string.IsNullOrWhiteSpace(expr) || switchField == null) return null;

            try
            {
                BuildandTypeCheckCaseValue(expr, switchField);
            }
            catch (Exception error)
            {
                // A parse or type error is turned into a localized message holding the item index
                // and the error text.
                return string.Format(Localizable.Strings.InvalidCaseValueAtIndexP0_P1, index, error.Message);
            }

            return null;
        }

        static QbeExpr BuildandTypeCheckCaseValue(string caseValue, BaseField switchField)
        {
            // Throws when the text does not parse, or when its type does not match the switch
            // field's data type.
            var expr = new QbeTreeBuilder().BuildQbeDom(caseValue);

            //  De-referencing - XRM - 16606.
            expr.TypeCheck(switchField.DataType);

            return expr;
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var field = CreateField(template);
            if (field == null) return null;

            // Fields of unknown type become strings of length 100, so the layout always has a
            // usable type and size.
            if (field.DataType == DataType.Unknown)
            {
                field.DataType = DataType.String;
                field.Length = field.MaxFieldLengthInLayoutBuilding = 100;
            }

            var layout = GetLayout(objectPath);
            // The prefix is applied before the name is made unique. For example, prefix "src_" on
            // field "Id" gives "src_Id", adjusted by GetUniqueName if that name is already taken.
            string uniqueName = prefix == null ? field.Name : prefix + field.Name;
            field.Name = layout.GetUniqueName(uniqueName);
            // The header is set from the final name, after any change made to keep it unique.
            field.Header = field.Name;

            layout.Fields.Add(field);

            return field;
        }

        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            // Finds the target layout from the path written without its default part.
            var layout = GetLayout(endPath.ToStringWithoutDefault());
            AddElements(sourceMeta, layout, prefix);
        }

        private void AddElements(IMetaObject sourceMeta, BaseLayout layout, string prefix = null)
        {
            // Elements without read/write information are kept; elements that have it are kept
            // only when readable.
            var elements = sourceMeta.Elements.Cast<IMetaElement>().Where(element =>
            {
                var readWrite = element as IMetaElementWithReadWrite;
                return readWrite == null || readWrite.CanRead;
            });

            foreach (var element in elements) AddElement(layout, element, prefix);
        }

        /// <summary>
        /// A variation of AddElement that uses layout and template meta
        /// </summary>
        protected override IMetaElement AddElement(BaseLayout layout, IMetaElement template, string prefix = null)
        {
            var field = CreateField(template);
            if (field == null) return null;

            if (field.DataType == DataType.Unknown)
            {
                field.DataType = DataType.String;
                field.Length = field.MaxFieldLengthInLayoutBuilding = 100;
            }

            string uniqueName = prefix == null ? field.Name : prefix + field.Name;
            field.Name = layout.GetUniqueName(uniqueName);
            field.Header = field.Name;

            layout.Fields.Add(field);

            return field;
        }

        internal string GetExpressionForCaseValue(string caseValue, BaseField switchField)
        {
            var expr = BuildandTypeCheckCaseValue(caseValue, switchField);
            // The case value is built against the switch field's name, so it becomes a test on
            // that field's value.
            var caseExpr = expr.BuildExpression(new AeIdentifier(switchField.Name));

            // If the result of build expression is a constant, we change to formula to [Switch] = Constant
            if (caseExpr is AeConstant)
            {
                // A bare constant would not test anything, so it is wrapped in an equality
                // comparison with the switch field to make a condition.
                var aeBinaryOp =
                    new AeBinaryOp(AeBinaryOpType.Equal, "=", new AeIdentifier(switchField.Name), caseExpr);
                return aeBinaryOp.Expression;
            }

            return caseExpr.Expression;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // Indexes are assigned before the items are verified, so messages and runtimes refer
            // to each item's current position.
            AssignIndexNumbers();
            VerifySwitchField(name, verifier);
            VerifyOutputField(name, verifier);
            SwitchCaseItems.Verify(this, verifier);
        }

        private void AssignIndexNumbers()
        {
            for (int i = 0; i < SwitchCaseItems.Count; i++)
            {
                SwitchCaseItems[i].Index = i;
            }
        }

        private void VerifyOutputField(string name, FlowDocumentVerifier verifier)
        {
            // Counts the output fields so the error can report how many there are; any count other
            // than one is an error.
            var numOutputFields = Layout.Fields.Cast<BaseField>().Count(item => item.IsOutput);

            if (Layout.Fields.Cast<BaseField>().Count(item => item.IsOutput) != 1)
            {
                verifier.AddError(name, Localizable.Messages.LayoutMustContainExactlyOneOutputField_ItContainsP0.Text,
                    numOutputFields);
            }
        }

        private void VerifySwitchField(string name, FlowDocumentVerifier verifier)
        {
            // In Enhanced mode the switch field can be left out when every case value is blank.
            // For example, items with only case expressions need no switch field. In other modes,
            // or when any case value is filled in, the field must be named and must exist in the
            // layout.
            if (Mode != SwitchCaseMode.Enhanced || SwitchCaseItems.Any(item => !string.IsNullOrWhiteSpace(item.CaseValue)))
            {
                if (string.IsNullOrWhiteSpace(SwitchFieldName))
                {
                    verifier.AddError(name, Localizable.Messages.SwitchFieldIsNotSpecified.Text);
                }
                else if (!Layout.Fields.Contains(SwitchFieldName))
                {
                    verifier.AddError(name, Localizable.Messages.SwitchFieldP0DoesNotExistInTheLayout.Text,
                        SwitchFieldName);
                }
            }
        }

        /// <summary>
        /// A blank case value, case expression or output expression becomes null rather than a
        /// compiled expression, so runtime code tells which parts an item uses by checking for
        /// null.
        /// </summary>
        internal CaseRuntime CreateRuntime(NetInterpreter interpreter, SwitchCaseItem item, IFlowRuntimeContext context)
        {
            //  De-referencing - XRM - 16606.
            return new CaseRuntime
            {
                Index = item.Index,
                IsDefault = item.IsDefault,
                CaseValue = string.IsNullOrWhiteSpace(item.CaseValue)
                    ? null
                    : CreateExpression(interpreter, GetExpressionForCaseValue(item.CaseValue, SwitchField), context),
                CaseExpression = string.IsNullOrWhiteSpace(item.CaseExpression)
                    ? null
                    : CreateExpression(interpreter, item.CaseExpression, context),

                //  Converting and assigning output items to their respective output field type - 942.
                OutputValue = (item.OutputValue != null && OutputField != null)
                    ? ValueConverter.ChangeType(item.OutputValue, OutputField.DataType)
                    : item.OutputValue,

                OutputExpression =
                    string.IsNullOrWhiteSpace(item.OutputExpression)
                        ? null
                        : CreateExpression(interpreter, item.OutputExpression, context),
            };
        }

        /// <summary>
        /// Each text is compiled under the action's name and initialized with the interpreter;
        /// blank text gives null.
        /// </summary>
        private ExpressionTransformation CreateExpression(NetInterpreter interpreter, string exprText,
            IFlowRuntimeContext context)
        {
            if (string.IsNullOrWhiteSpace(exprText)) return null;
            var exprTran = new ExpressionTransformation(Name, exprText, context);
            exprTran.Initialize(interpreter);
            return exprTran;
        }
    }

    /// <summary>
    /// Holds one case item's compiled parts, built by CreateRuntime: its index, default flag, case
    /// tests and output.
    /// </summary>
    class CaseRuntime
    {
        public ExpressionTransformation CaseExpression;
        public ExpressionTransformation CaseValue;
        public int Index;
        public bool IsDefault;
        public ExpressionTransformation OutputExpression;

        /// <summary>
        /// Already converted to the output field's data type when both the value and the output
        /// field exist; otherwise it is the item's raw value.
        /// </summary>
        public object OutputValue;
    }
}

/*
 * Base for dataflow items whose layout fields carry expressions. It declares the field properties
 * those fields support, rewrites expression paths on rename, checks expressions and input/output
 * flags during verification, and evaluates expressions against objects declared under the item's
 * name. The Single subclass adds a detached role, in which input fields serve as parameters and
 * the single output field gives the return type.
 */
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataExpressionListBase : DataflowItemDataWithLayout, IHasExpression
    {
        protected DataflowItemDataExpressionListBase()
        {
            // The layout takes the item's name as it is at construction.
            Layout = new RecordLayout { Name = Name };
        }

        protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.Input,
            FieldPropertyTypes.Output,
            FieldPropertyTypes.Expression
        };

        public override bool CanAddElement(string objectPath) => true;

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Only fields with a non-blank expression are passed through RenameExpressionPaths
            // with the old and new names.
            foreach (var field in Layout.Fields.OfType<BaseField>().Where(field => !string.IsNullOrWhiteSpace(field.Expression)))
            {
                field.Expression = RenameExpressionPaths(field.Expression, oldName, newName);
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // Expression checks are skipped when the base check has already recorded messages
            // under this item's Name.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
            {
                return;
            }

            var interpreter = CreateInterpreter(verifier);

            foreach (BaseField field in Layout.Fields)
            {
                VerifyExpression(name, verifier, field, interpreter);
                if (field.IsVariable)
                {
                    if (field.IsOutput || field.IsInput)
                    {
                        verifier.AddMessage(name, string.Format(Localizable.Messages.FieldP0IsMarkedAsVariableAsWellAsInputOrOutput_VariableFieldsCannotBeUsedForInputOrOutput.Text, field.Name));
                    }
                }
                // Read and write flags follow the output and input flags, and they are set for
                // every field even when its checks failed.
                field.CanRead = field.IsOutput;
                field.CanWrite = field.IsInput;
            }
        }

        /// <summary>
        /// VerifyExpression
        /// </summary>
        /// <param name="name"></param>
        /// <param name="verifier"></param>
        /// <param name="field"></param>
        /// <param name="interpreter"></param>
        private static void VerifyExpression(string name, FlowDocumentVerifier verifier, BaseField field, NetInterpreter interpreter)
        {
            string message = null;

            // A blank expression is an error only for variable fields. A non-blank one is checked
            // under the path name.field, for example "Calc.Total".
            if (string.IsNullOrEmpty(field.Expression))
            {
                if (field.IsVariable)
                {
                    message = Localizable.Messages.ExpressionCannotBeBlankForFieldsMarkedAsVariable.Text;
                }
            }
            else
            {
                message = GetExpressionVerificationMessage(name + "." + field.Name, verifier, field.Expression, field.DataType, interpreter);
            }

            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Any message is reported as an error tied to the field's name and index.
            var msg = new VerificationMessage(message, field.Name, field.Index, Localizable.Strings.Field)
            {
                Name = name,
                MessageType = MessageType.Error
            };

            verifier.AddMessage(name, msg);
        }

        /// <summary>
        /// CreateRuntimeInterpreter 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected override RuntimeInterpreter CreateRuntimeInterpreter(IDataObject obj)
        {
            // The object is declared under the item's Name, so expressions reach the record
            // through that name.
            var interpreter = new RuntimeInterpreter();
            interpreter.Declare(Name, obj, true);
            return interpreter;
        }
    }

    public abstract class DataflowItemDataExpressionListBaseSingle : DataflowItemDataExpressionListBase, ISupportsDetached, ISupportsActionRoleChange
    {
        [XmlIgnore]
        public bool IsDetached => ActionRole == FlowActionRole.Detached;

        [XmlIgnore]
        public IMetaElement[] DetachedParameters => Layout.InputElements().ToArray();

        [XmlIgnore]
        public DataType DetachedReturnDataType
        {
            get
            {
                // The return type is the data type of the first output field, or Unknown when
                // there is none.
                if (Layout.FirstOutputElementIndex() >= 0)
                {
                    return Layout.Fields[Layout.FirstOutputElementIndex()].DataType;
                }

                return DataType.Unknown;
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            VerifyDetached(name, verifier);
        }

        private void VerifyDetached(string name, FlowDocumentVerifier verifier)
        {
            // A detached item must have exactly one output element, and the message reports the
            // actual count, such as 0 or 2.
            var msg = string.Format(Localizable.Messages.DetachedTransformationsMustContainExactlyOneOutputElement_ThisTransformationContainsP0.Text, Layout.OutputElements().GetCount());
            if (IsDetached && Layout.OutputElements().GetCount() != 1)
            {
                verifier.AddMessage(name, msg);
            }
        }

        public FlowActionRole ActionRole { get; set; }

        /// <summary>
        /// Only the Normal and Detached roles are accepted.
        /// </summary>
        public bool IsActionRoleAllowed(FlowActionRole role) => role == FlowActionRole.Normal || role == FlowActionRole.Detached;
    }
}

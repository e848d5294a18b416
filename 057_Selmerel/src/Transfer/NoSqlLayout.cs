/*
 * Layout for NoSQL databases that also serves as base for the Cassandra and DynamoDB layouts.
 * Verify checks the name of a shared layout, then every field in this layout and in its referenced
 * and child layouts, stopping after any new field error. Then it checks reader options for source
 * contexts, writer options for destination contexts, and validation rules with a context chosen by
 * direction. Any exception thrown during these checks becomes one verification error.
 */
using System;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A platform-agnostic implementation of the <see cref="NoSqlLayout"/> that can be used to build layouts for various NoSql dbs.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
    public class NoSqlLayout : BaseLayout, ISourceLayout, IDestinationLayout
    {
        /// <inheritdoc />
        public override RecordType RecordType => RecordType.Database;

        /// <inheritdoc />
        public override BaseField CreateField()
        {
            return new NoSqlLayoutField();
        }

        /// <inheritdoc />
        public override BaseLayout CreateLayout()
        {
            return new NoSqlLayout();
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            try
            {
                if (IsSharedLayout)
                {
                    // A shared layout with an empty name stops verification at once; the
                    // underscore check below needs at least one character.
                    if (string.IsNullOrEmpty(Name))
                    {
                        context.Errors.Add(new VerificationMessage(Localizable.Messages
                            .RecordLayoutNameCannotBeNull.Text, "", contextIndex, contextType));
                        return;
                    }
                    if (Name[0] == '_')
                        context.Errors.Add(new VerificationMessage(Localizable.Messages
                            .ForSharedLayoutsNameCannotBeginWithAnUnderscoreCharacter.Text));
                }

                var previousErrorCount = context.Errors.Count;
                foreach (var field in Fields)
                {
                    // Only this layout's own fields get their Layout set before verification;
                    // nested layouts' fields are verified without this step.
                    field.Layout = this;
                }
                VerifyFields(context, contextType, this);
                // Comparing error counts stops verification only on errors added by the field
                // checks, not on ones already in the context.
                if (context.Errors.Count > previousErrorCount)
                    return;

                if (ReaderOptions != null)
                {
                    // The context type is compared through ToString, so it can be passed as a
                    // ContextType value or as its name.
                    if (contextType?.ToString() == ContextType.SourceRecord.ToString())
                        ReaderOptions.Verify(context, contextIndex, ContextType.SourceFilterRule);
                }

                if (WriterOptions != null)
                {
                    if (contextType?.ToString() == ContextType.DestinationRecord.ToString())
                        WriterOptions.Verify(context, contextIndex, ContextType.WriterOptions);
                }

                // With no context type the validation rules are not verified; any type other than
                // a source record counts as a destination.
                if (contextType != null)
                {
                    ContextType valuationRuleType = contextType.ToString() ==
                        ContextType.SourceRecord.ToString()
                            ? ContextType.SourceValidationRule
                            : ContextType.DestinationValidationRule;
                    ValidationRules.Verify(context, contextIndex, valuationRuleType);
                }
            }
            catch (Exception e)
            {
                context.Errors.Add(new VerificationMessage(e.Message, Name, -1, null)
                {
                    ErrorInfo = new ErrorInfo(e)
                });
            }
        }
         
        /// <summary>
        /// Walks the layout tree depth first: this layout's fields, then each referenced layout,
        /// then each child layout.
        /// </summary>
        private void VerifyFields(VerificationContext context, object contextType, BaseLayout layout)
        {
            layout.Fields.Verify(context, -1, contextType);
             
            foreach (BaseLayout childLayout in layout.Referenced)
            {
                VerifyFields(context, contextType, childLayout); 
            }

            foreach (BaseLayout childLayout in layout.Children)
            {
                VerifyFields(context, contextType, childLayout);
            }
        } 
    }
}

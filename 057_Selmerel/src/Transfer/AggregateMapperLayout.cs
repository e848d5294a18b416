using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// An aggregate mapper layout class which represents the output of an <see cref="AggregateMapper"/>.
    /// </summary>
    public class AggregateMapperLayout : RecordLayout
    {
        /// <inheritdoc />
        public override RecordType RecordType => RecordType.AggregateMapper;

        /// <summary>
        /// Instantiates an <see cref="AggregateMapperLayout"/>.
        /// </summary>
        public AggregateMapperLayout()
        {
        }

        /// <summary>
        /// Instantiates an <see cref="AggregateMapperLayout"/>.
        /// </summary>
        public AggregateMapperLayout(IMetaObject metaObject)
            : base(metaObject)
        {
        }

        /// <summary>
        /// Creates an <see cref="AggregateMapperField"/>.
        /// </summary>
        public override BaseField CreateField()
        {
            return new AggregateMapperField();
        }

        /// <summary>
        /// Verifies the given <see cref="AggregateMapperLayout"/>.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // The aggregate check always reports in the destination record context, whatever
            // context was passed in.
            VerifyAggregateFunctions(context, contextType: ContextType.DestinationRecord);
        }

        /// <summary>
        /// Verifies the aggregate functions of a <see cref="AggregateMapperLayout"/>.
        /// </summary>
        private void VerifyAggregateFunctions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Each field is cast to AggregateMapperField, so a field of any other type in Fields
            // throws here.
            foreach (AggregateMapperField field in Fields)
            {
                int previousContextLevelErrorCount = context.Errors.Count;
                field.Verify(context, contextIndex, contextType);
                // The data type check runs only when the field's own Verify added no errors, so a
                // broken field is not reported twice.
                if (context.Errors.Count <= previousContextLevelErrorCount)
                {
                    // None and Concat are skipped because they are not checked against the field's
                    // data type.
                    var doNotValidate = field.AggregateFunction is AggregateMapFunctionType.None or AggregateMapFunctionType.Concatenate;
                    
                    if (!doNotValidate && !AggregateMapper.IsFunctionValidForDataType(field.AggregateFunction, field.DataType))
                        context.Errors.Add(new VerificationMessage(
                            string.Format(Localizable.Messages.AggregateFunctionP0InFieldP1IsNotCompatibleWithItsDataTypeP2.Text, field.AggregateFunction, field.Name, field.DataType)));
                }
            }
        }
    }
}

/*
 * Base for lookup processors that decides what a record gets when its lookup finds nothing.
 * HandleUnmappedValue reads the map's unmapped-value option and error/warning setting. It returns
 * the replacement value and adds any log message to the record's message list. Subclasses call it
 * after a lookup returns no row.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace  Selmerel.Transfer
{
    [FlowTemplateName("FileLookup")]
    internal abstract class LookupProcessorBase : SingleTransformationProcessorBase
    {
        protected LookupProcessorBase(DataflowRuntimeContext context, DataflowItemDataLookupMapBase transformation) : base(context, transformation)
        {
            
        }

        /// <summary>
        /// Hides the base property with the lookup-map type; the getter casts, so the stored map
        /// must be a DataflowItemDataLookupMapBase.
        /// </summary>
        protected new DataflowItemDataLookupMapBase Transformation
        {
            get => (DataflowItemDataLookupMapBase)base.Transformation;
            set => base.Transformation = value;
        }

        /// <summary>
        /// Returns the replacement value for an unmatched lookup and may add one Error or Warning
        /// message to sdo. Message types follow UnmappedValueErrorWarning: Error gives Error, and
        /// any other non-None setting gives Warning.
        /// </summary>
        internal object HandleUnmappedValue(object[] sourceValues, IDataObjectWithMessages sdo)
        {
            // Reporting on with no replacement option logs the "source does not contain value"
            // message and returns null, skipping the option switch below.
            if (Transformation.UnmappedValueErrorWarning != UnmappedValueErrorWarning.None &&
                Transformation.UnmappedValueOption == UnmappedValueOption.None)
            {
                var errorInfo = GetErrorMessageForUnmappedValue(sourceValues);
                var loggingInfoMessageType = Transformation.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Error
                    ? LogMessageType.Error
                    : LogMessageType.Warning;

                sdo.Messages.Add(new LogMessageInfo(
                    -99,
                    null,
                    errorInfo,
                    Name)
                {
                    MessageType = loggingInfoMessageType
                });

                return null;
            }

            // SetToOriginal returns the single source value. SetToDefault returns the map's
            // configured default. Every other option gives null.
            var value = Transformation.UnmappedValueOption switch
            {
                UnmappedValueOption.SetToDefault => Transformation.UnmappedValueDefault,
                UnmappedValueOption.SetToNull => null,
                UnmappedValueOption.SetToOriginal => SetSourceValues(sourceValues),
                UnmappedValueOption.None => null,
                _ => null
            };

            // When a replacement option was applied and reporting is on, the message names the
            // source values and the option description.
            if (Transformation.UnmappedValueErrorWarning != UnmappedValueErrorWarning.None)
            {
                var option = Transformation.UnmappedValueOption.GetDescription(Transformation.UnmappedValueOption);
                string message = string.Format(Localizable.Messages
                    .NoValueCouldBeRetrievedFromLookupSourceForValueP0_UnmappedValueOptionP1WasUsed.Text, sourceValues.ToDelimitedString(), option);

                var info = new LogMessageInfo(
                    -99,
                    null,
                    message,
                    Name)
                {
                    MessageType = Transformation.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Error
                        ? LogMessageType.Error
                        : LogMessageType.Warning
                };

                sdo.Messages.Add(info);
            }

            return value;
        }

        /// <summary>
        /// Passes the source value through only when there is exactly one. For example, {"X"} gives
        /// "X", while {"X", "Y"}, an empty array or null gives null.
        /// </summary>
        protected virtual object SetSourceValues(object[] sourceValues)
        {
            if (sourceValues == null || sourceValues.Length != 1)
                return null;

            return sourceValues[0];
        }

        private string GetErrorMessageForUnmappedValue(object[] values)
        {
            var value = values.ToDelimitedString();

            return string.Format(Localizable.Messages.P0LookupSourceDoesNotContainValueForInputFieldsP1.Text, Name, value);
        }
    }
}

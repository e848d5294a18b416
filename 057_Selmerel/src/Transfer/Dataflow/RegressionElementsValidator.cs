/*
 * Compares one column value of a record between the baseline and current runs and turns a
 * difference into an error record.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Takes every element of RecordObject and compares it with corresponding elements of the baseline run. 
    /// </summary>
    public class RegressionElementsValidator : ISupportRegressionDataValidation
    {
        public object BaselineElement;
        public object CurrentElement;
        public string ColumnName;
        public long RecordNumber;

        /// <summary>
        /// Returns null when the column name or header map is null, when the column is absent from
        /// the map or mapped to false, or when the values are equal. Otherwise it returns an error
        /// record holding both values as text.
        /// </summary>
        public RegressionDataValidatorErrorRecord ValidateElements(Dictionary<string, bool> regressionEnabledHeaders)
        {
            if (ColumnName == null || regressionEnabledHeaders == null)
                return null;

            if (regressionEnabledHeaders.TryGetValue(ColumnName, out bool enabled) && enabled && IsDifferent(BaselineElement, CurrentElement))
            {
                return CreateErrorRecord();
            }
            return null;
        }

        public void Initiate()
        {
        }

        public RegressionDataValidatorErrorRecord CreateErrorRecord()
        {
            return new RegressionDataValidatorErrorRecord
            {
                RecordNumber = RecordNumber,
                ColumnName = ColumnName,
                BaselineValue = BaselineElement?.ToString(),
                CurrentValue = CurrentElement?.ToString()
            };
        }

        /// <summary>
        /// Uses object.Equals, so two nulls are equal, and values of different types, such as the
        /// integer 1 and the string "1", differ.
        /// </summary>
        private bool IsDifferent(object baselineValue, object currentValue)
        {
            if (Equals(baselineValue, currentValue))
                return false;

            return true;
        }
    }
}

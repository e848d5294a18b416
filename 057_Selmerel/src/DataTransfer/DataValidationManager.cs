using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;


namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Provides functionality for performing data validation based on defined properties.
    /// </summary>
    public class DataValidationManager
    {
        /// <summary>
        /// Executes data validation based on the specified DataValidationParameterInfo.
        /// </summary>
        /// <param name="validationObject">The DataValidationParameterInfo containing validation properties and file path.</param>
        /// <returns>An integer indicating the success or failure of the validation process.</returns>
        public int RunDataValidationASync(DataValidationParameterInfo validationObject)
        {
            try
            {
                // Create a RegressionDataValidator with specified properties and file path
                var regressionDataValidator = new RegressionDataValidator(validationObject.RegressionProperties, validationObject.FilePath);

                // Call a helper method to perform the data validation
                PerformDataValidation(regressionDataValidator, validationObject.FilePath);

                return 0; // Indicates successful data validation
            }
            catch (Exception)
            {
                return -1; // Indicates a failure in data validation
            }
        }

        /// <summary>
        /// Performs the actual data validation using the provided RegressionDataValidator and file path.
        /// </summary>
        /// <param name="validator">The RegressionDataValidator instance used for validation.</param>
        /// <param name="filePath">The file path for the data to be validated.</param>
        private void PerformDataValidation(RegressionDataValidator validator, string filePath)
        {
            // The file path is passed to the validator's constructor; this method does not read
            // filePath itself.
            validator.Initiate();
        }
    }
}

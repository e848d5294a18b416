using System;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Defines the target that is scanned and looked for any errors.
    /// </summary>
    [Serializable]
    public class ModelVerificationContext : VerificationContext
    {
        /// <summary>
        /// Gets or sets the database information that will be used 
        /// to validate the model and related tables.
        /// </summary>
        /// <value> The database information. </value>
        public DatabaseInfo DbInfo;

        /// <summary>
        /// Gets or sets the model to be validated.
        /// </summary>
        /// <value> Model object. </value>
        public IDataModel Model;
    }

    /// <summary>
    /// Defines the errors that arise from validation errors.
    /// </summary>
    [Serializable]
    public class ModelVerificationError : VerificationError
    {
        /// <summary>
        /// Gets or sets the Index where the error occurred.
        /// </summary>
        /// <value> The Index. </value>
        public int Index;

        /// <summary>
        /// Creates a new error object.
        /// </summary>
        public ModelVerificationError(int index, string message, string errorCode)
            : base(message, errorCode)
        {
            Index = index;
        }
    }
}

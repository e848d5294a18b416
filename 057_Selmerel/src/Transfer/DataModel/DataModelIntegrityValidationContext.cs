/*
 * Holds the source parameters for checking that database table records comply with a data model,
 * and manages an optional validation log file. The log writer is shared state guarded by one lock:
 * OpenValidationLogIfNeeded creates it once, WriteValidationLogLine appends lines while it is
 * open, and CloseValidationLogIfOpen flushes, disposes and clears it. Lines written before the log
 * is opened or after it is closed are dropped, so callers open it first and close it when
 * validation ends.
 */
using Selmerel.Core;
using System.IO;

namespace Selmerel.Transfer.DataModel
{
    /// <summary>
    /// Provides validation logic to ensure the persistent records in a database table
    /// comply with a given data model. 
    /// </summary>
    [ParameterContainer("Source", 7, IsExpanded = true)]
    public class DataModelIntegrityValidationContext : DataModelOperationsContextBase
    {
        #region -- Fields --

        /// <summary>
        /// Serializes every access to _validationLogWriter so that concurrent writes cannot
        /// interleave with each other or race with opening and closing.
        /// </summary>
        private readonly object _validationLogLock = new object();
        private StreamWriter _validationLogWriter;

        #endregion

        #region -- Parameters --

        [ParameterizeFilePath(18, FileTypesAllowed = new[] { FileType.Model }, ParameterLabel = "Source Data Model Path", Description = "BaseDataModelPathDescription")]
        public override FilePath DataModelFilePath 
        { 
            get => _dataModelFilePath;
            set => SetDataModelPath(value);
        }

        [Parameterize(14, ValueType = ParameterValueType.Database, ParameterLabel = "Source Database Connection", Description = "BaseDatabaseDescription")]
        public override string DatabaseConnectionName { get; set; } = string.Empty;

        [Parameterize(26, ValueType = ParameterValueType.DataModelView, ParameterLabel = "Data Model View", Description = "BaseDataModelViewDescription")]
        public override string DataModelViewName { get; set; } = string.Empty;

        public System.DateTime MinEffectiveDate { get; set; } = new System.DateTime(1900, 1, 1);

        public System.DateTime MaxExpiryDate { get; set; } = new System.DateTime(2100, 1, 1);

        [ParameterContainer("Verification Options", 33, IsExpanded = true)]
        public IntegrityValidationTargetOptions IntegrityValidationTargetOptions { get; set; } = new IntegrityValidationTargetOptions();

        [ParameterContainer("Dimensional Model Verification Options", 34)]
        public IntegrityValidationDimModelVerification IntegrityValidationDimModelVerification { get; set; } = new IntegrityValidationDimModelVerification();

        #endregion

        #region -- Methods --

        /// <summary>
        /// Does nothing when no log path is configured (a null options path or a blank string) or
        /// when a writer already exists, so repeated calls create the file only once.
        /// </summary>
        internal void OpenValidationLogIfNeeded()
        {
            var path = IntegrityValidationTargetOptions.ValidationLogFilePath?.UncPath;
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            lock (_validationLogLock)
            {
                if (_validationLogWriter != null)
                {
                    return;
                }

                var stream = CPFileStream.CreateWrite(path);
                // AutoFlush pushes each written line to the file at once, so the log stays current
                // even if the close step is never reached.
                _validationLogWriter = new StreamWriter(stream) { AutoFlush = true };
            }
        }

        internal void CloseValidationLogIfOpen()
        {
            lock (_validationLogLock)
            {
                try
                {
                    _validationLogWriter?.Flush();
                    _validationLogWriter?.Dispose();
                }
                finally
                {
                    // Clearing the field in finally means a failing Flush or Dispose still leaves
                    // the context closed, and a later open can create a fresh writer.
                    _validationLogWriter = null;
                }
            }
        }

        internal void WriteValidationLogLine(TraceSeverity severity, string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            lock (_validationLogLock)
            {
                if (_validationLogWriter == null)
                {
                    return;
                }

                // Only Error and Warning get their own prefix; every other severity is written as
                // Info. For example, an Error with message "x" becomes the line "Error: x".
                var prefix = severity == TraceSeverity.Error
                    ? "Error"
                    : severity == TraceSeverity.Warning
                        ? "Warning"
                        : "Info";

                _validationLogWriter.WriteLine($"{prefix}: {message}");
            }
        }

        #endregion
    }
}

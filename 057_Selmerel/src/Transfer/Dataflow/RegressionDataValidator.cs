/*
 * Runs data-level regression validation for one flow file. It loads the flow document and its
 * stored regression results, and when the file is a dataflow it lets a RegressionDataflowValidator
 * mark data differences on those results. It then writes the results back to the path they were
 * read from. Initiate and Validate do the same work, and a null file path makes both return
 * without doing anything.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class RegressionDataValidator : ISupportRegressionDataValidation
    {
        private readonly string _filePath;

        private RegressionProperties _regressionProperties = new RegressionProperties();

        public RegressionProperties RegressionProperties
        {
            get => _regressionProperties;
            set => _regressionProperties = value;
        }

        private readonly object _locker = new object();
        
        public RegressionDataValidator(RegressionProperties regressionProperties, string filePath)
        {
            RegressionProperties = regressionProperties;
            _filePath = filePath;
        }

        public void Validate()
        {
            try
            {
                if (_filePath == null) return;

                // Both are loaded before the eligibility check, so for a file of another type the
                // results are still read and saved again without being validated.
                DataflowDocument dataflow = GetDataflowFromFilepath(_filePath);
                DataflowRegressionResults diff = GetDiffFileFromPath(_filePath);

                // Only files whose type is Df get data-level validation.
                if (IsFlowEligible(_filePath))
                {
                    var validator = CreateDataflowValidator(diff, dataflow);
                    validator.Initiate();
                }
                // The lock belongs to this instance, so it only keeps apart saves made by
                // concurrent calls on the same validator. A null results object skips the save.
                lock (_locker) 
                {
                    diff?.Save(RegressionProperties.GetResultFilePath(_filePath));
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private RegressionDataflowValidator CreateDataflowValidator(DataflowRegressionResults diff,
            DataflowDocument dataflow)
        {
            return new RegressionDataflowValidator
            {
                DiffFile = diff,
                Dataflow = dataflow,
                ValidationRecordsLimit = RegressionProperties.DataValidationRecordsLimit
            };
        }

        public void Initiate()
        {
            Validate();
        }

        private bool IsFlowEligible(string flowPath)
        {
            if (flowPath.GetFileType() == FileType.Df)
                return true;

            return false;
        }

        /// <summary>
        /// Reads from the path RegressionProperties derives from the flow path, which is the same
        /// path Validate saves to, so validation updates that results file in place.
        /// </summary>
        private DataflowRegressionResults GetDiffFileFromPath(string flowPath)
        {
            DataflowRegressionResults result =
                DataflowRegressionResults.Load(RegressionProperties.GetResultFilePath(flowPath));
            return result;
        }

        private DataflowDocument GetDataflowFromFilepath(string flowPath)
        {
            return new DataflowPersister().LoadXmlFromFile(flowPath);
        }
    }
}

/*
 * Base for builders that produce and save a regression results object for one document path.
 * GetResults starts from an Identical result stamped with the entry assembly's version, the start
 * time and the path, then lets the subclass's Compare fill it in. BuildDiffFile saves that result
 * to the path RegressionProperties derives and returns that path. CompareDirectories and
 * CompareErrors are helpers for subclasses; each may overwrite ResultType, and CompareErrors also
 * records in HasError whether either run reported an error.
 */
using System;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class RegressionDocumentDiffBuilder
    {
        protected readonly string FilePath;
        protected readonly RegressionProperties Properties;
        protected bool HasError;

        protected abstract void Compare(DataflowRegressionResults results);

        public RegressionDocumentDiffBuilder(IServerComponentHost host, string documentPath,
        RegressionProperties properties)
        {
            FilePath = documentPath;
            Properties = properties;
            Host = host;

            HasError = false;
        }

        protected IServerComponentHost Host { get; }
        
        public string BuildDiffFile()
        {
            try
            {
                var diffs = GetResults();
                var path = Properties.GetResultFilePath(FilePath);
                diffs.Save(path);

                return path;
            }
            catch (Exception ex)
            {
                // Any failure while building or saving is rethrown as a TransferException carrying
                // the original message, with the original exception as inner exception.
                throw new TransferException(ex.Message, ex);
            }
        }

        public DataflowRegressionResults GetResults()
        {
            // ProductVersion is null when there is no entry assembly.
            var results = new DataflowRegressionResults
            {
                ProductVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(),
                Started = DateTime.Now,
                DataflowFilePath = FilePath,
                ResultType = DataflowRegressionResultTypes.Identical,
                Name = FilePath
            };

            Compare(results);
            return results;
        }

        protected void CompareDirectories(DataflowRegressionResults results)
        {
            // currentDir holds the baseline directory and baselineDir holds the current one, so
            // each missing directory still maps to the matching NotGenerated result. If both are
            // missing, the later check wins and the result is CurrentResultNotGenerated.
            var currentDir = Properties.GetBaselineDirectory(FilePath);
            var baselineDir = Properties.GetCurrentDirectory(FilePath);

            if (!Selmerel.Core.FilePath.DirectoryExists(currentDir))
                results.ResultType = DataflowRegressionResultTypes.BaselineResultNotGenerated;

            if (!Selmerel.Core.FilePath.DirectoryExists(baselineDir))
                results.ResultType = DataflowRegressionResultTypes.CurrentResultNotGenerated;
        }

        protected void CompareErrors(DataflowRegressionResults results)
        {
            results.BaselineError = Properties.GetErrorInfo(RegressionType.Baseline, FilePath);
            results.CurrentError = Properties.GetErrorInfo(RegressionType.Current, FilePath);

            // No error on either side clears HasError and leaves ResultType untouched.
            if (results.BaselineError == null && results.CurrentError == null)
            {
                HasError = false;
                return;
            }

            HasError = true;

            // An error on only one side, or errors with different messages, make the result
            // DifferentErrorInfo. Two errors with the same message leave ResultType as it was,
            // while HasError stays true.
            var hasErrOnOnlyOne = results.BaselineError == null && results.CurrentError != null ||
                                  results.BaselineError != null && results.CurrentError == null;

            if (hasErrOnOnlyOne)
            {
                results.ResultType = DataflowRegressionResultTypes.DifferentErrorInfo;
                return;
            }

            var baselineError = results.BaselineError;
            var currentError = results.CurrentError;

            if (baselineError?.Message != currentError?.Message)
                results.ResultType = DataflowRegressionResultTypes.DifferentErrorInfo;
        }
    }
}

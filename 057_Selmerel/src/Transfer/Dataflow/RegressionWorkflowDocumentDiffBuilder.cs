/*
 * Diff builder whose comparison checks both result directories and then the recorded errors. The
 * error check runs second, so a DifferentErrorInfo result overwrites a missing-directory result.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class RegressionWorkflowDocumentDiffBuilder : RegressionDocumentDiffBuilder
    {
        public RegressionWorkflowDocumentDiffBuilder(IServerComponentHost host, string documentPath, RegressionProperties properties)
            : base(host, documentPath, properties)
        {
        }
        
        protected override void Compare(DataflowRegressionResults results)
        {
            CompareDirectories(results);
            CompareErrors(results);
        }
    }
}

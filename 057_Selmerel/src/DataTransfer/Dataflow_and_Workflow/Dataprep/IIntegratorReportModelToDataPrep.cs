/*
 * Declares one step that integrates a report document, with its report and source paths, into a
 * dataprep layout.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep
{
    public interface IIntegratorReportModelToDataPrep
    {
        void Integrate(BaseLayout layout, string reportPath, string sourcePath, UdDocument report);
    }
}

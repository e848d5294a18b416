/*
 * Declares one method that produces an RDataflowDocument for a plot.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public interface IGeneratePlot
    {
        RDataflowDocument GeneratePlot();
    }
}

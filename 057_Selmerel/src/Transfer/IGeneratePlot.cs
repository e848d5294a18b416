/*
 * Contract with one method returning a generated plot as a dataflow document.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IGeneratePlot
{
    RDataflowDocument GeneratePlot();
}

using Selmerel.Core;
using Selmerel.Sdk;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// RegressionItem is never assigned here, so a derived document must set it before Run is called or
/// Run throws on the null item.
/// </summary>
public abstract class TestCaseDocumentBase : FlowDocument
{
    // Allows user to run regression tests specific to a source.
    protected IRegressionItem RegressionItem { get; set; }

    protected override Type DocumentTransactionType => typeof(FlowDocumentTransaction);

    /// <summary>
    /// Runs either baseline or regression depending on test case operation
    /// </summary>
    /// <param name="operation"></param>
    public void Run(TestOperation operation)
    {
        // Any value other than Baseline, including values added to TestOperation later, falls
        // through to a regression run.
        switch (operation)
        {
            case TestOperation.Baseline:
                // Calls the regression item directly, so an override of RunBaseline is not used by
                // this path.
                RegressionItem.RunBaseLine();
                break;

            case TestOperation.Regression:
                RegressionItem.RunRegression();
                break;

            default:
                RegressionItem.RunRegression();
                break;
        }
    }
    /// <summary>
    /// Runs baseline for the regression item.
    /// </summary>
    protected virtual void RunBaseline()
    {
        RegressionItem.RunBaseLine();
    }
}

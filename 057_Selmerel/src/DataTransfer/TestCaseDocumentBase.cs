/*
 * Base for test case flow documents. Run sends Baseline to RegressionItem.RunBaseLine and every
 * other operation, including Regression, to RunRegression. RegressionItem is dereferenced without
 * a check, so it must be set before Run.
 */
using System;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

public abstract partial class TestCaseDocumentBase :FlowDocument
{
    protected override Type DocumentTransactionType => typeof(FlowDocumentTransaction);
    
    protected IRegressionItem? RegressionItem { get; set; }

    public void Run(TestOperation operation)
    {
        switch (operation)
        {
            case TestOperation.Baseline:
                RegressionItem!.RunBaseLine();
                break;
            case TestOperation.Regression:
                RegressionItem!.RunRegression();
                break;
            default:
                RegressionItem!.RunRegression();
                break;
        }
    }

    protected virtual void RunBaseline()
    {
        RegressionItem!.RunBaseLine();
    }
}

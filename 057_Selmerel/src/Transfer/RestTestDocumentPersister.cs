/*
 * Persists REST API test case documents through the base flow persister, passing "TestCase" for
 * both names and recording the runtime flag.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class RestTestDocumentPersister : FlowPersister<TestCaseDocumentRestApi>
{
    public RestTestDocumentPersister(IProjectContext repository = null, bool isRuntime = false)
        : base(null, "TestCase", "TestCase", repository)
    {
        IsRuntime = isRuntime;
    }
}

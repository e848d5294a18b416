using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public partial class RestTestDocumentPersister : FlowPersister<TestCaseDocumentRestApi>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RestTestDocumentPersister"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    public RestTestDocumentPersister(IProjectContext? repository = null, bool isRuntime = false)
        : base(null, "TestCase", "TestCase", repository)
    {
        // The runtime flag is set after the base constructor has run with a null first argument
        // and the fixed "TestCase" names.
        IsRuntime = isRuntime;
    }
}

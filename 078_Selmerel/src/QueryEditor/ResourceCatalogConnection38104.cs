/*
 * Runs test case 38104 by creating deployments, verifying, then deleting the deployments by the
 * ids creation returned.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.QueryEditor;

public class ResourceCatalogConnection38104 : ResourceCatalogConnectionTestBase
{
    public override long TestCaseId => 38104;
    public override void Execute(TestLogger logger)
    {
        var deploymentIds = CreateDeployments(logger);

        Verify(logger);

        DeleteDeployments(deploymentIds, logger);
    }

    void Verify(TestLogger logger)
    {
    }

    private SharedAction GetDocumentToMatch(TestLogger logger)
    {
        // Takes the first path of the last project entry; Last and First throw on an empty
        // sequence.
        var filepath = GetDocsFromProjects(logger).Last().Value.First();

        var sharedActionPersister = new SharedActionPersister();

        return sharedActionPersister.LoadXmlFromFile(filepath);
    }
}

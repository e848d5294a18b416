/*
 * Loads and saves analytics documents through the generic object persister, using
 * "AnalyticsDocument" for both names passed to the base. Before a save, a document with a null or
 * empty description gets the file name without extension, and then the base pre-save runs.
 * CreateObject returns a new empty document and ignores the top object it is given.
 */
namespace Selmerel.AnalyticsWorkbench;

using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;

public class AnalyticsWorkbenchPersister : ObjectPersister<AnalyticsDocument>
{
    public AnalyticsWorkbenchPersister(IProjectContext repository = null, bool isRuntime = false) : base("AnalyticsDocument", "AnalyticsDocument")
    {
        IsRuntime = isRuntime;
        Archive = repository;
    }

    protected override void PerformPreSave(AnalyticsDocument obj, string filePath)
    {
        if (string.IsNullOrEmpty(obj.Description))
        {
            obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
        }

        base.PerformPreSave(obj, filePath);
    }

    protected override void PerformPostLoad(AnalyticsDocument obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);
    }

    protected override AnalyticsDocument CreateObject(CPTopObject cpo)
    {
        return new AnalyticsDocument();
    }
}

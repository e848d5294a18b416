/*
 * Saves and loads dashboard documents through the generic object persister, registered under the
 * document type name. Before saving, an empty Description is filled from the file name without its
 * extension; loading only runs the base step, and CreateObject always starts from a fresh
 * document.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.VisualizationDashboard;

public class VisualizationDashboardPersister : ObjectPersister<VisualizationDashboardDocument>
{
    public VisualizationDashboardPersister() : base("VisualizationDashboardDocument", "VisualizationDashboardDocument")
    {
    }

    protected override void PerformPreSave(VisualizationDashboardDocument obj, string filePath)
    {
        if (string.IsNullOrEmpty(obj.Description))
        {
            obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
        }

        base.PerformPreSave(obj, filePath);
    }

    protected override void PerformPostLoad(VisualizationDashboardDocument obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);
    }

    protected override VisualizationDashboardDocument CreateObject(CPTopObject cpo)
    {
        return new VisualizationDashboardDocument();
    }
}

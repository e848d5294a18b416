/*
 * Persists ScheduledJobTransfer documents under the NamedScheduledJob element name and creates a
 * new object for each load. Before saving, an empty description is replaced by the file name
 * without its extension.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

public class ScheduledJobDocumentPersister : ObjectPersister<ScheduledJobTransfer>
{
    public ScheduledJobDocumentPersister() : base("NamedScheduledJob", "NamedScheduledJob")
    {

    }

    protected override void PerformPreSave(ScheduledJobTransfer obj, string filePath)
    {
        if(string.IsNullOrEmpty(obj.Description))
            obj.Description = filePath.GetFileNameWithoutExtension();

        base.PerformPreSave(obj, filePath);
    }

    protected override void PerformPostLoad(ScheduledJobTransfer obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);
    }

    protected override ScheduledJobTransfer CreateObject(CPTopObject cpo)
    {
        return new ScheduledJobTransfer();
    }

}

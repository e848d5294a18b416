using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

/// <summary>
/// Class DataprepPersister. This class represents the dataprep persister.
/// </summary>
public partial class DataprepPersister : ObjectPersister<DataprepDocument>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DataprepPersister"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    public DataprepPersister(IProjectContext? repository = null, bool isRuntime = false)
        : base("Dataprep Document", "Dataprep")
    {
        IsRuntime = isRuntime;
        // The repository is kept as the archive, since the base constructor receives only the
        // display and type names.
        Archive = repository;
    }

    /// <summary>
    /// Performs the pre save opertions.
    /// </summary>
    /// <param name="obj">The document that will be saved.</param>
    /// <param name="filePath">the physical path where the document is to be saved.</param>
    protected override void PerformPreSave(DataprepDocument obj, string filePath)
    {
        // A document saved without a description takes the file name, without extension, as its
        // description.
        if (string.IsNullOrEmpty(obj.Description))
        {
            obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
        }

        // The base pre-save runs after the description is filled, so it already sees the default
        // value.
        base.PerformPreSave(obj, filePath);
    }

    /// <summary>
    /// Creates a new project element.
    /// </summary>
    protected override DataprepDocument CreateObject(CPTopObject cpo)
    {
        return new DataprepDocument();
    }
}

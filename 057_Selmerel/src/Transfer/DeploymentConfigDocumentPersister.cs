/*
 * Creates, saves and reloads deployment config XML documents through the ObjectPersister base.
 * CreateAndSaveInstance builds a new persistable whose Instance matches the type chosen at
 * construction and writes it. PerformPreSave fills an empty Description from the target file name
 * before the base pre-save runs.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

public class DeploymentConfigDocumentPersister : ObjectPersister<DeploymentConfigPersistable>
{
    private readonly DeploymentConfigType ConfigType;

    /// <summary>
    /// The config type defaults to RestAPI and only decides which Instance CreateAndSaveInstance
    /// builds.
    /// </summary>
    public DeploymentConfigDocumentPersister(DeploymentConfigType configType = DeploymentConfigType.RestAPI)
        : base("DeploymentConfigBase", "DeploymentConfigBase")
    {
        ConfigType = configType;
    }

    public override void CreateAndSaveInstance(string filePath, IFileContext context = null)
    {
        DeploymentConfigPersistable persister = new();

        // Unlisted enum values keep whatever Instance the new persistable already holds.
        persister.Instance = ConfigType switch
        {
            DeploymentConfigType.RestAPI => new DeploymentConfigRestApi(),
            DeploymentConfigType.Schedule => new DeploymentConfigSchedules(),
            DeploymentConfigType.DataModels => new DeploymentConfigDataModels(),
            DeploymentConfigType.SharedConnections => new DeploymentConfigSharedConnections(),
            _ => persister.Instance
        };

        SaveXmlToFile(persister, filePath, context);
    }

    protected override void PerformPreSave(DeploymentConfigPersistable obj, string filePath)
    {
        // A null or empty Description becomes the file name without its extension, for example
        // "orders" when saving to orders.xml.
        if (string.IsNullOrEmpty(obj.Description))
            obj.Description = FilePath.GetFileNameWithoutExtension(filePath);

        base.PerformPreSave(obj, filePath);
    }

    private void SetResourceAndMethod(DeploymentConfigPersistable config)
    {
        var type = config.Instance as DeploymentConfigRestApi;
    }

    protected override DeploymentConfigPersistable CreateObject(CPTopObject cpo)
    {
        return new DeploymentConfigPersistable();
    }

    public static void CreatePersister(DeploymentConfigType configType)
    {
    }
}

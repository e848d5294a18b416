/*
 * Catalogs ADMDL data model files as Datamodel artifacts. For AI tooling it describes them with
 * one required string parameter, DataModelQuery, which carries the query to run against the model.
 */
using Selmerel.Core;
using System.Collections.Generic;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manager class for Data Modeling (.AsDMDL) files
/// </summary>
internal class ResourceCatalogDatamodelDetailsManager : ResourceCatalogDetailsManagerBase
{
    public ResourceCatalogDatamodelDetailsManager(IServerComponentHost host) : base(host)
    {
    }

    protected override IEnumerable<FileType> FileTypes => new List<FileType>
    {
        FileType.ADMDL
    };
    
    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId) => CatalogArtifactType.Datamodel;

    protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
    {
        return
        [
            new FunctionParameter
            {
                // The Type below lowercases the enum member name, so for DataType.String it reads
                // "string".
                Name = "DataModelQuery",
                Type = DataType.String.ToString().ToLower(),
                Description = "The query to be executed on the datamodel",
                IsRequired = true,
                DefaultValue = string.Empty
            }
        ];
    }
}

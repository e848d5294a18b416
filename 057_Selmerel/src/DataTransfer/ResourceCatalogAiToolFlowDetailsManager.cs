/*
 * Describes tool flow files for the resource catalog as prompt-library artifacts and attaches each
 * artifact to an MCP group. Parameters come from the layout of the flow's first input action,
 * mapped recursively to JSON Schema-style type names, with format hints added to descriptions.
 * CreateArtifacts wraps the base artifacts. It resolves a project name from the deployment
 * archive's project file, derives a group name from each artifact's folder, and then looks up or
 * inserts the matching McpGroup row through DbPersister2. A new connection is opened for each
 * query or insert.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Oql;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace Selmerel.DataTransfer
{
    internal class ResourceCatalogAiToolFlowDetailsManager : ResourceCatalogDetailsManagerBase
    {
        public ResourceCatalogAiToolFlowDetailsManager(IServerComponentHost host) : base(host) { }

        protected override IEnumerable<FileType> FileTypes => [FileType.Flow];

        /// <summary>
        /// Every flow handled here is catalogued as a prompt library, and neither the path nor the
        /// deployment is consulted.
        /// </summary>
        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            return CatalogArtifactType.PromptLibrary;
        }

        protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
        {
            var flow = (AiToolFlowDocument)document;
            // First throws InvalidOperationException when no action carries
            // AiToolFlowItemDataInput. A tool flow without an input action therefore fails here
            // instead of yielding no parameters.
            var aiToolFlowItemDataSource = flow.Actions
                .Where(a => a.ItemData is AiToolFlowItemDataInput)
                .Select(a => a.ItemData)
                .OfType<AiToolFlowItemDataInput>()
                .First();

            return BuildAllParameters(aiToolFlowItemDataSource.Layout);
        }

        /// <summary>
        /// Recursion goes through Referenced and Children and ends only when a nested layout has
        /// neither. Fields come first in the result, then objects, then arrays.
        /// </summary>
        private List<FunctionParameter> BuildAllParameters(BaseLayout? layout)
        {
            var functionParameters = new List<FunctionParameter>();
            if (layout is null)
            {
                return functionParameters;
            }

            // Process basic fields
            foreach (var field in layout.Fields.OfType<BaseField>())
            {
                // Only a RecordField whose IsRequired is set gives a required parameter, and any
                // other BaseField subtype is optional. The type and description are derived from
                // the field's DataType.
                var fp = new FunctionParameter
                {
                    Name = field.Name,
                    Type = MapDataTypeToJsonSchemaType(field.DataType),
                    DefaultValue = field.DefaultValue,
                    Description = BuildParameterDescription(field),
                    IsRequired = field is RecordField recordField && recordField.IsRequired
                };
                functionParameters.Add(fp);
            }

            // Process referenced layouts (objects)
            foreach (var refLayout in layout.Referenced.OfType<BaseLayout>())
            {
                // Nested object and array parameters are always optional here, unlike in the agent
                // details manager, where every parameter is required.
                var fp = new FunctionParameter
                {
                    Name = refLayout.Name,
                    Description = refLayout.Description,
                    Type = "object",
                    IsRequired = false
                };

                fp.Properties = BuildAllParameters(refLayout).ToArray();
                functionParameters.Add(fp);
            }

            // Process children layouts (arrays)
            foreach (var childLayout in layout.Children.OfType<BaseLayout>())
            {
                var fp = new FunctionParameter
                {
                    Name = childLayout.Name,
                    Description = childLayout.Description,
                    Type = "array",
                    IsRequired = false
                };

                // The array itself is optional, but its item schema is marked required, and the
                // item's properties are the child layout's parameters.
                var items = new FunctionParameter
                {
                    Name = childLayout.Name,
                    Description = childLayout.Description,
                    Type = "object",
                    IsRequired = true
                };

                items.Properties = BuildAllParameters(childLayout).ToArray();
                fp.Items = items;
                functionParameters.Add(fp);
            }

            return functionParameters;
        }

        /// <summary>
        /// Because this is an iterator, the project lookup and all group queries and inserts run
        /// only when the caller enumerates the result, and any exceptions surface then.
        /// </summary>
        protected override IEnumerable<ResourceCatalogArtifact> CreateArtifacts(FilePath filePath, ObservedDocument document, CatalogDocument catalogInfo, Deployment deployment)
        {
            var base_artifacts = base.CreateArtifacts(filePath, document, catalogInfo, deployment);

            string projectName = GetProjectName(deployment);

            foreach (var artifact in base_artifacts)
            {
                string groupName = GetGroupName(artifact, projectName);
                // The artifact is changed in place and yielded again, so artifacts in the same
                // folder end up with the same group id.
                yield return AddMcpGroup(artifact, groupName);
            }
        }

        /// <summary>
        /// Uses the first Dqp file listed in the deployment archive. It throws
        /// InvalidOperationException when the archive is null or holds no project file.
        /// </summary>
        private string GetProjectName(Deployment deployment)
        {
            var archive = Host.GetArchive(deployment.Id);
            if (archive is null)
            {
                throw new InvalidOperationException($"Archive not found for deployment {deployment.Name} (ID: {deployment.Id})");
            }

            string? projectFileName = archive.GetFileList([FileType.Dqp]).FirstOrDefault();
            if (string.IsNullOrEmpty(projectFileName))
            {
                throw new InvalidOperationException($"Project file not found in archive for deployment {deployment.Name} (ID: {deployment.Id})");
            }

            return FilePath.GetFileNameWithoutExtension(projectFileName);
        }

        /// <summary>
        /// The first existing group with the same name is reused, and only when none exists is a
        /// new one inserted. Each artifact causes at least one database query.
        /// </summary>
        private ResourceCatalogArtifact AddMcpGroup(ResourceCatalogArtifact artifact, string groupName)
        {
            if (!TryGetExistingGroup(groupName, out var mcpGroup))
            {
                mcpGroup = CreateNewGroup(groupName);
            }

            artifact.McpGroupId = mcpGroup?.Id;
            return artifact;
        }

        private McpGroup CreateNewGroup(string groupName)
        {
            var dbPersister = new DbPersister2<McpGroup>(Host.DbInfo!, true);
            using var connection = Host.DbInfo!.CreateAndOpenConnection();

            var mcpGroup = new McpGroup
            {
                Id = Guid.NewGuid(),
                Name = groupName
            };

            dbPersister.Insert([mcpGroup], connection, null);

            return mcpGroup;
        }

        /// <summary>
        /// Filters McpGroup rows by name and returns the first match, or false with a null group
        /// when there is none.
        /// </summary>
        private bool TryGetExistingGroup(string groupName, out McpGroup? mcpGroup)
        {
            var dbPersister = new DbPersister2<McpGroup>(Host.DbInfo!, true);
            using var connection = Host.DbInfo!.CreateAndOpenConnection();

            var filter = new McpGroupFilter { Name = groupName };
            var mcpGroups = dbPersister.Query(filter, connection);

            mcpGroup = mcpGroups.FirstOrDefault();

            return mcpGroup != null;
        }

        private bool IsWindowsPath(string path)
        {
            // Windows paths contain backslashes (e.g., "Folder1\Subfolder\File.dqt")
            return path.Contains('\\');
        }

        /// <summary>
        /// Gives the path of the artifact's parent folder, or the project name for a file at the
        /// top level. For example, Folder1/Sub/File.dqt splits into three segments and
        /// FilePath.Combine receives Folder1 and Sub, while File.dqt alone gives the project name.
        /// </summary>
        private string GetGroupName(ResourceCatalogArtifact artifact, string projectName)
        {
            string relativePath = artifact.FilePath.RelativePath;

            bool isWindowsPath = FilePath.IsWindowsPath(relativePath);
            // The separator is a backslash when FilePath.IsWindowsPath reports a Windows-style
            // path and a forward slash otherwise, so relative paths of either style are split.
            string[] segments = relativePath.Split(
                isWindowsPath ? '\\' : '/');

            //return immediate parent directory when it exists
            if (segments.Length > 1)
            {
                return FilePath.Combine(
                    segments.Take(segments.Length - 1).ToArray()
                );
            }

            // Fallback: top-level file -> use project name
            return projectName;
        }


        /// <summary>
        /// The description is taken from RecordField.ParameterDescription first, then Description,
        /// then empty, and a format hint for date, date-time and time span types is appended. A
        /// Date field described as Start gives Start followed by the YYYY-MM-DD hint.
        /// </summary>
        private static string BuildParameterDescription(BaseField field)
        {
            var baseDescription = (field as RecordField)?.ParameterDescription
                ?? field.Description
                ?? string.Empty;

            var formatHint = field.DataType switch
            {
                DataType.Date => " Format: YYYY-MM-DD (e.g., 2024-01-15)",
                DataType.DateTimeWithOffset => " Format: ISO 8601 date-time (e.g., 2024-01-15T10:30:00Z)",
                DataType.TimeSpan => " Format: HH:MM:SS or duration (e.g., 01:30:00 for 1.5 hours, or 2.03:00:00 for 2 days 3 hours)",
                _ => string.Empty
            };

            if (!string.IsNullOrEmpty(baseDescription))
            {
                return baseDescription + formatHint;
            }

            // With no description, the hint's leading space would stand alone at the front, so it
            // is trimmed. For types without a hint this returns an empty string.
            return formatHint.TrimStart();
        }

        /// <summary>
        /// Date, date-time and time span values travel as strings, Real and Decimal both map to
        /// number, and any type not listed falls back to string.
        /// </summary>
        private static string MapDataTypeToJsonSchemaType(DataType dataType)
        {
            return dataType switch
            {
                DataType.String => "string",
                DataType.Boolean => "boolean",
                DataType.Real => "number",
                DataType.Integer => "integer",
                DataType.Decimal => "number",
                DataType.Date => "string",
                DataType.DateTimeWithOffset => "string",
                DataType.TimeSpan => "string",
                DataType.Null => "null",
                _ => "string"
            };
        }

    }
}

/*
 * Turns a dropped project file into a read-from-source command, with the source type taken from
 * the file's extension. Shared actions, report models and data models are referenced directly by
 * their file name without extension. Any other type first has a shared source generated for it.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using System.IO;

namespace Selmerel.QueryEditor
{
    public class ProjectNodeDropProcessor : IDragDropProcessor
    {
        private readonly ProjectNodePacket _projectNodePacket;

        public ProjectNodeDropProcessor(ProjectNodePacket node)
        {
            _projectNodePacket = node;
        }

        public AtlCommand Process()
        {
            var sourceInformation = new SourceInformation
            {
                Name = Path.GetFileNameWithoutExtension(_projectNodePacket.PhysicalPath),
                SourceType = SharedSourceGenerationHelper.ConvertFileType(_projectNodePacket.PhysicalPath.GetFileType()),
                FilePath = _projectNodePacket.PhysicalPath
            };

            bool IsNewSharedActionRequired()
            {
                return sourceInformation.SourceType is not (SourceType.SharedAction or SourceType.ReportModel or SourceType.DataModel);
            }

            string newFile;
            if (IsNewSharedActionRequired())
            {
                newFile = SharedSourceGenerationHelper.Generate(sourceInformation);
            }
            else
                newFile = sourceInformation.Name;

            // Returns null when generation produced nothing or the file name is empty.
            if (string.IsNullOrEmpty(newFile))
            {
                return null;
            }
            return new AtlReadFromSource(new AeIdentifier(newFile));
        }
    }
}

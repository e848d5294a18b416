/*
 * Builds the record meta and the editable parameter list for file system steps. BuildMeta gives a
 * record three inputs defaulted from the step's source, destination and overwrite settings, plus
 * two read-only result elements that the step's processor fills. GetParameters exposes the two
 * paths as SourceFile and DestinationFile, and UpdateParameters writes any modified ones back onto
 * the step.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    public static class FileActions
    {
        public const string STR_SourcePath = "SourcePath";
        public const string STR_DestinationPath = "DestinationPath";
        public const string STR_OverwriteDestination = "OverwriteDestination";

        public static MetaObject BuildMeta(this IFlowItemDataFileSystem data)
        {
            var retVal = new MetaObject()
            {
                Name = data.Name
            };

            retVal.AddElementWithDefault(STR_SourcePath, data.SourcePath.UncPath);
            retVal.AddElementWithDefault(STR_DestinationPath, data.DestinationPath.UncPath);
            // The overwrite flag is stored as text, so its default is "True" or "False" from
            // bool.ToString.
            retVal.AddElementWithDefault(STR_OverwriteDestination, data.OverwriteDestination.ToString());

            retVal.AddReadOnlyElement("Success", DataType.Boolean);
            retVal.AddReadOnlyElement("ErrorMessage", DataType.String);

            return retVal;
        }

        public static ActionParameterInfo GetParameters(IFlowItemDataFileSystem data)
        {
            var f = new ActionParameterInfo()
            {
                Name = data.Name
            };

            f.AddFilePath("SourceFile", data.SourcePath.UncPath, FileUsage.Read, false);
            f.AddFilePath("DestinationFile", data.DestinationPath.UncPath, FileUsage.Write, false);

            return f;
        }

        public static void UpdateParameters(IFlowItemDataFileSystem data, ActionParameterInfo parameters)
        {
            // Parameters with other names are ignored, and each modified path is written into the
            // step's existing FilePath through SetPath.
            foreach (var p in parameters.ModifiedParameters)
            {
                if (p.Name == "SourceFile")
                    data.SourcePath.SetPath((string)p.NewValue, true);
                else if (p.Name == "DestinationFile")
                    data.DestinationPath.SetPath((string)p.NewValue, true);
            }
        }
    }
}

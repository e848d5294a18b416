/*
 * Builds the record meta for run-program steps: program path, parameter string and startup
 * directory inputs defaulted from the step, plus read-only standard output, standard error,
 * Success and ErrorMessage elements that RunProgramSingleProcessor fills.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal static class RunProgram
    {

        public const string STR_ProgramPath = "ProgramPath";
        public const string STR_ParameterString = "ParameterString";
        public const string STR_StartupDirectory = "StartupDirectory";
        public const string STR_StandardOutput = "StandardOutput";
        public const string STR_StandardError = "StandardError";

        public static MetaObject BuildMeta(this IFlowItemDataRunProgram data)
        {
            var retVal = new MetaObject()
            {
                Name = data.Name
            };

            // Both ProgramName and StartupDirectory are read through UncPath, so both must be set
            // before the meta is built.
            retVal.AddElementWithDefault(STR_ProgramPath, data.ProgramName.UncPath);
            retVal.AddElementWithDefault(STR_ParameterString, data.Parameters);
            retVal.AddElementWithDefault(STR_StartupDirectory, data.StartupDirectory.UncPath);

            retVal.AddReadOnlyElement(STR_StandardOutput, DataType.String);
            retVal.AddReadOnlyElement(STR_StandardError, DataType.String);
            retVal.AddReadOnlyElement("Success", DataType.Boolean);
            retVal.AddReadOnlyElement("ErrorMessage", DataType.String);

            return retVal;
        }
    }
}

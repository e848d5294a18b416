using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Parser;
using Selmerel.Parsers;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Contains the result of the ATL command script processing.
    /// </summary>
    public class AtlScriptInfo
    {
        /// <summary>
        /// Creates an information instance; parses and validates the provided command script text.
        /// </summary>
        /// <param name="reader">Contains the command script text.</param>
        public AtlScriptInfo(TextReader reader, IArchive archive, DependencyTracker dependencyTracker = null)
        {
            // Parsing has to happen before ProcessScript, which compiles Script and reads its
            // variables.
            Script = new AtlScriptParser(reader).ParseScript();
            Archive = archive;
            ProcessScript(dependencyTracker);
        }

        /// <summary>
        /// Creates an information instance from parsed and validated AtlScript;.
        /// </summary>
        public AtlScriptInfo(AtlScript script, IArchive archive, DependencyTracker dependencyTracker = null)
        {
            Script = script;
            Archive = archive;
            ProcessScript(dependencyTracker);
        }

        /// <summary>
        /// Builds a dataflow that represents the script being interpreted.
        /// </summary>
        public DataflowDocument BuildDataflow(string filePath="", Guid? cacheId = null)
        {
            // Only fatal messages stop the build; warnings and other severities still let a
            // dataflow be produced.
            var error = Messages.FirstOrDefault(item => item.Severity == TraceSeverity.Error);
            if (error != null)
                throw new LangException(error.TextRange, error.Message);

            var builder = new AtlDataflowBuilder2(Script, Archive);
            return builder.Build(cacheId, filePath);
        }

        void ProcessScript(DependencyTracker dependencyTracker)
        {
            // Compiling fills VariableData and Messages, so it must run before variables are read
            // here or Messages is checked in BuildDataflow.
            Script.Compile(Archive, dependencyTracker);

            if (Script.VariableData != null)
            {
                // Each script variable becomes a string parameter whose current value starts as
                // the declared default.
                Variables.AddRange(Script.VariableData.Meta.Elements
                    .Cast<AtlMetaElement>()
                    .Select(item => new ParameterInfoSingleValue(item.Name, DataType.String)
                    {
                        CurrentValueStr = item.DefaultValue
                    }));
            }
        }

        public bool HasCommands => Script.Commands.Any();

        /// <summary>
        /// Variables is filled once, during construction; calling ProcessScript again would add the
        /// same entries a second time.
        /// </summary>
        public readonly List<ParameterInfoBase> Variables = new List<ParameterInfoBase>();

        public AtlScript Script { get; }

        public LangMessageInfoList Messages => Script.Messages;

        IArchive Archive { get; }
    }
}

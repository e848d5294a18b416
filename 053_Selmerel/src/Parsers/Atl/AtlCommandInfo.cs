/*
 * Holds the state the ATL parser carries from one command to the next: the command, its current
 * dataset, the datasets named so far and the variables object. The chaining constructor builds a
 * command's info from the previous one. It copies the named datasets forward and, when the command
 * writes to a destination dataset, registers a new entry under that name. The interpreter
 * factories then declare the variables and the current dataset's meta so expressions can be
 * evaluated against them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class AtlCommandInfo
    {
        /// <summary>
        /// Datasets registered by name, carried forward from the previous command's info and
        /// extended when a command names its output.
        /// </summary>
        public readonly AtlDatasetInfoList NamedDatasets = new AtlDatasetInfoList();

        /// <summary>
        /// Defaults to AtlMetaObject.Null; only the constructors that take variables or a previous
        /// command replace it.
        /// </summary>
        public Core.AtlMetaObject Variables { get; } = AtlMetaObject.Null;

        public AtlCommandInfo(AtlCommand command, AtlDatasetInfo datasetInfo,
            IEnumerable<AtlDatasetInfo> namedDatasets, Core.AtlMetaObject variables)
        {
            Command = command;
            Dataset = datasetInfo;
            // A null sequence is treated as empty, so callers may pass null.
            NamedDatasets.AddRange(namedDatasets ?? Enumerable.Empty<AtlDatasetInfo>());
            Variables = variables;
        }

        public AtlCommandInfo(AtlCommand command)
        {
            Command = command;
            // Wraps the Null dataset with Null meta; the wrapper keeps the name "Null" and lists
            // the Null dataset as its Previous.
            Dataset = new AtlDatasetInfo(AtlDatasetInfo.Null, AtlMetaObject.Null);
        }

        public AtlCommandInfo(AtlCommand command, Core.AtlMetaObject variables)
        {
            Command = command;
            Dataset = new AtlDatasetInfo(AtlDatasetInfo.Null, AtlMetaObject.Null);
            Variables = variables;
        }

        public AtlCommandInfo(AtlCommand command, AtlDatasetInfo datasetInfo, AtlCommandInfo previousCommand)
        {
            Command = command;
            Dataset = datasetInfo;

            #region Dataset
            
            // Property pattern: this branch runs only when the command exposes a destination
            // dataset whose token is not blank; otherwise the incoming dataset is kept as is.
            if (command is ISupportsDestinationDataset { DestinationDataset: var destinationDataset } && !string.IsNullOrWhiteSpace(destinationDataset?.Token))
            {
                var datasetName = destinationDataset?.Token;

                // The new dataset takes its name from the destination and its meta from the
                // incoming dataset.
                var newDataset = new AtlDatasetInfo(datasetName, datasetInfo.Meta);

                // Commands that build on existing data record the previous command's dataset as
                // the source of the new one.
                if (command.UsesAnExistingDataset)
                {
                    newDataset.Previous = new[] { previousCommand.Dataset };
                }

                NamedDatasets.AddRange(previousCommand?.NamedDatasets);

                // Assigned after the earlier names are copied in, so this command's dataset is the
                // last value written for that name.
                NamedDatasets[datasetName]   = newDataset;

                Dataset = newDataset;
            }
            else
            {
                NamedDatasets.AddRange(previousCommand.NamedDatasets);

                // An unnamed incoming dataset is not registered.
                if (!string.IsNullOrWhiteSpace(datasetInfo.Name))
                {
                    NamedDatasets[datasetInfo.Name] = datasetInfo;
                }
            }

            #endregion

            #region Variables

            // Variables pass from command to command; with no previous command, or none on it, a
            // fresh empty meta object is used.
            var variables = previousCommand?.Variables ?? new AtlMetaObject();

            Variables = variables;

            #endregion
        }

        public IIntellisenseListProvider GetIntellisenseProvider(IArchive archive)
        {
            return new IntellisenseListProvider(archive, this);
        }

        public AtlCommand Command { get; }
        public AtlDatasetInfo Dataset { get; }
        
        [XmlIgnore]
        public Core.IMetaObject ValidActionParameters { get; set; }

        [XmlIgnore]
        public Core.IMetaObject Meta => Dataset?.Meta ?? new Core.AtlMetaObject();

        [XmlIgnore]
        public IEnumerable<IMetaElement> Elements => Meta.Elements.Cast<IMetaElement>();

        public EditorTextRange TextRange => Command.TextRange;

        public bool MetaChanged { get; set; }

        public bool ParameterMetaChanged { get; set; }

        /// <summary>
        /// Declares Variables and the current dataset's meta under the meta's own name, so
        /// expressions can reference both; child paths are disabled.
        /// </summary>
        public NetInterpreter CreateInterpreter()
        {
            var netInterpreter = new NetInterpreter(false)
            {
                Options = new InterpreterOptions()
                {
                    AllowChildrenInPaths = false
                }
            };
        
            netInterpreter.Declare("Variables", Variables, false);
            netInterpreter.Declare(Meta.Name, Meta, true);

            return netInterpreter;
        }
        
        /// <summary>
        /// Supplied data, when given, replaces this command's Variables; the current dataset is not
        /// declared here.
        /// </summary>
        public NetInterpreter CreateVariableInterpreter(IDataObject variablesData = null)
        {
            var netInterpreter = new NetInterpreter(false);
        
            if (variablesData == null)
            {
                netInterpreter.Declare("Variables", Variables, false);
            }
            else
            {
                netInterpreter.Declare("Variables", variablesData, false);
            }

            netInterpreter.Options = new InterpreterOptions()
            {
                AllowChildrenInPaths = false
            };

            return netInterpreter;
        }
        
        public NetInterpreter CreateSingleFieldInterpreter()
        {
            // Builds a one-field meta object whose only element is the localized field-value name
            // prefixed with $.
            MetaObject CreateMeta(string name)
            {
                var metaObject = new MetaObject {Name = name};
                metaObject.AddElement($@"${Localizable.Strings.FieldValue}", DataType.String);
                return metaObject;
            }
            
            var netInterpreter = new NetInterpreter(false);

            // The single field is exposed under the localized apply-to-all name, next to
            // Variables.
            netInterpreter.Declare(Localizable.Strings.ApplyToAll,
                CreateMeta(Localizable.Strings.ApplyToAll), true);
            
            netInterpreter.Declare("Variables", Variables, false);
            
            return netInterpreter;
        }
        
        /// <summary>
        /// Shared placeholder info for a null command, with the Null dataset and Null variables.
        /// </summary>
        public static AtlCommandInfo Null = new(new AtlNullCommand());
    }
}

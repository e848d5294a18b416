/*
 * Holds the user-set options for forward engineering a target database: the destination
 * connection, the model file, the action, the SQL output script path, and flags for primary keys,
 * foreign keys, indexes and transactions. The Parameterize attributes give each parameter an order
 * number and, where set, a label, a required flag and allowed file types. Turning foreign keys on
 * forces primary keys on.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class ForwardEngineerTargetOptions
    {
        [Parameterize(11, ValueType = ParameterValueType.ConnectionString, Required = true, ParameterLabel = "Destination Database Connection")]
        public string TargetConnectionName { get; set; } = string.Empty;

        public FilePath TargetDataModelFilePath { get; set; } = new FilePath();

        [Parameterize(15, Required = true)]

        public Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction Action { get; set; } = Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction.ApplyToDatabase;

        /// <summary>
        /// Only files of type Sql are allowed for the output script.
        /// </summary>
        [ParameterizeFilePath(16, Required = true, FileTypesAllowed = new[] { FileType.Sql })]

        public FilePath OutputScriptFilePath { get; set; } = new FilePath();

        public Selmerel.Transfer.DataModel.Schema.ForwardEngineerOutputType OutputType { get; set; } = Selmerel.Transfer.DataModel.Schema.ForwardEngineerOutputType.CreateOnly;

        [Parameterize(18)]
        public bool GeneratePrimaryKeys { get; set; } = true;

        private bool _generateForeignKeys = true;
        [Parameterize(20)]
        public bool GenerateForeignKeys
        {
            get => _generateForeignKeys;
            // Setting this to true also turns GeneratePrimaryKeys on; setting it to false leaves
            // GeneratePrimaryKeys unchanged.
            set
            {
                _generateForeignKeys = value;
                if (value)
                    GeneratePrimaryKeys = true;
            }
        }

        [Parameterize(34)]
        public bool GenerateIndexes { get; set; } = true;

        [Parameterize(35)]
        public bool UseTransaction { get; set; } = true;
    }
}

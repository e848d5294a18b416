/*
 * Holds the settings of a step that runs a SQL file: database connection details, the file's path,
 * and an optional shared connection name with a flag for sharing it. The file path joins the base
 * FilePaths, the meta comes from RunSql.BuildMeta, and each record is run by a
 * RunSqlSingleProcessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DfSQLFile")]
    public class DataflowItemDataRunSqlFile : DataflowItemDataTaskBase, IFlowItemDataRunSqlFile
    {
        [ParameterContainer(10)]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();

		[Parameterize(12)]
        public SharedResourceFilePath FilePath { get; set; } = new SharedResourceFilePath();

		[Parameterize(17, ValueType = ParameterValueType.String)]
        public string SharedConnectionName { get; set; }

		public bool SharingConnection { get; set; }
        /// <summary>
        /// Shared connections for this step are always of the Database type.
        /// </summary>
        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

		#region FilePaths
		public override IEnumerable<FilePath> FilePaths =>
			base.FilePaths.Concat(new[] { FilePath });
        #endregion

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
			return new RunSqlSingleProcessor(context, this);
        }

        protected override MetaObject BuildMetaWithDefaults()
        {
            return this.BuildMeta();
        }
    }
}

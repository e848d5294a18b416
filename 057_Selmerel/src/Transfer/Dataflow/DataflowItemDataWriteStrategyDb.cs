/*
 * Common base for dataflow steps that write to a database table. It owns the DbLayout, the
 * connection and table settings, the key field list and a helper that reports fields lacking
 * inbound maps. Setting DbInfo also pushes it into the layout's writer and reader options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataWriteStrategyDb : DataflowItemDataWriteStrategyBase, 
        INeedsDestinationPaths, ISupportsViewTableDataAndSchema, IAppliesSharedConnectionInfo, IHasDbWriteStrategy
    {
        private DatabaseInfo _dbInfo;

        /// <summary>
        /// Rows per insert batch, 10000 unless changed.
        /// </summary>
        [Parameterize(23)]
        public int InsertBatchSize { get; set; } = 10000;
        /// <summary>
        /// Get-only list that starts empty; derived steps and processors read it and fill it in
        /// place.
        /// </summary>
        public List<string> KeyFields { get; } = new List<string>();

        /// <summary>
        /// Layout is assigned before DbInfo so the DbInfo setter finds a layout and passes the
        /// connection to its writer and reader options; reversing the order would leave those
        /// options unset.
        /// </summary>
        protected DataflowItemDataWriteStrategyDb()
        {
            Layout = new DbLayout();
            DbInfo = new DatabaseInfo();
            TableInfo = new TableInfo();
        }

        protected override RecordType RecordType => RecordType.Database;
        public DbLayout DbLayout => (DbLayout)Layout;
        [Parameterize(21)] public TableWriteType TableWriteType { get; set; }

        public TableInfo TableInfo { get; set; }

        /// <summary>
        /// TableName and TableSchema read and write through TableInfo, so replacing TableInfo
        /// changes both and a null TableInfo makes them throw.
        /// </summary>
        [Parameterize(27)]
        public string TableName
        {
            get => TableInfo.Name;
            set => TableInfo.Name = value;
        }

        [Parameterize(34)]
        public string TableSchema
        {
            get => TableInfo.Schema;
            set => TableInfo.Schema = value;
        }

        public virtual void ProcessDestinationPaths(IEnumerable<ObjectPath> paths) => Layout.ProcessDestinationPaths(paths);

        /// <summary>
        /// filter picks the DbLayout fields that need an inbound map; the verifier must be a
        /// DataflowVerifier or the cast throws.
        /// </summary>
        protected void VerifyMustHaveInboundMaps(FlowDocumentVerifier verifier, Func<DbLayoutField, bool> filter)
        {
            var dfVerifier = (DataflowVerifier)verifier;
            var mustMapFields = DbLayout.DbFields.Where(filter);
            VerifyMustBeInboundMappedFields(verifier, mustMapFields);
        }

        /// <summary>
        /// A field counts as mapped when the document's maps hold an entry for step name dot field
        /// name, e.g. Target.Id; all unmapped names are joined into one message.
        /// </summary>
        private void VerifyMustBeInboundMappedFields(FlowDocumentVerifier verifier, IEnumerable<DbLayoutField> mustMapFields) 
        {
            var dfVerifier = (DataflowVerifier)verifier;
            var notMappedFields = mustMapFields
                .Where(field => dfVerifier.Document.Maps[Name + "." + field.Name] == null)
                .ToArray();

            if (notMappedFields.Length > 0)
            {
                verifier.AddMessage(Name, string.Format(Messages.TheFollowingFieldsMustBeMappedP0.Text, notMappedFields
                    .Select(item => item.Name).ToDelimitedString()));
            }
        }
        
        public bool SharingConnection { get; set; }
        public string SharedConnectionName { get; set; }
        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

        [ParameterContainer(86)]
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;

            // When Layout is null the value is only stored; otherwise the writer and reader
            // options both receive the same instance.
            set
            {
                _dbInfo = value;
                if (Layout != null)
                {
                    DbLayout.WriterOptions.DbInfo = value;
                    DbLayout.ReaderOptions.DbInfo = value;
                }
            }
        }

        public virtual bool SupportsSync => false;

        public bool IsCaseSensitive { get; set; }
    }
}

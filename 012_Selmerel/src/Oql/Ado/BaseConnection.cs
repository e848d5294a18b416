/*
 * Abstract ADO.NET connection for this connector that keeps only an in-memory state. Open and
 * Close just change that state through SetState, which raises StateChange when the value actually
 * changes. Schema discovery goes through the three GetSchema overloads. The parameterless one
 * lists the collections and their restriction counts. The single-name one answers DATATYPES,
 * RESTRICTIONS and CATALOGS. The restricted one sends TABLES, COLUMNS, FOREIGNKEYS and DATATYPES
 * to abstract methods a subclass supplies. Errors come from CreateException, so each subclass
 * decides the concrete DbException type.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Data;
using System.Data.Common;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseConnection : DbConnection
    {
        public const string COLLECTION_NAME = "COLLECTION_NAME";
        public const string RESTRICTIONS = "RESTRICTIONS";
        public const string TABLES = "TABLES";
        public const string COLUMNS = "COLUMNS";
        public const string FOREIGNKEYS = "FOREIGNKEYS";
        public const string SCHEMAS = "SCHEMAS";
        public const string SCHEMA_COLLECTION = "SCHEMA_COLLECTION";
        public const string PARENT_SCHEMA = "PARENT_SCHEMA";
        public const string DATATYPES = "DATATYPES";
        public const string RESTRICTION_NAME = "RESTRICTION_NAME";
        public const string CATALOG = "CATALOG";
        public const string SCHEMA_NAME = "SCHEMA_NAME";
        public const string TABLE_NAME = "TABLE_NAME";
        public const string COLUMN_NAME = "COLUMN_NAME";
        public const string PARENT_TABLE = "PARENT_TABLE";
        public const string CHILD_SCHEMA = "CHILD_SCHEMA";
        public const string CHILD_TABLE = "CHILD_TABLE";
        public const string CATALOGS = "CATALOGS";
        public const string CATALOG_NAME = "CATALOG_NAME";

        /// <summary>
        /// Format template with one placeholder, filled with the collection name exactly as the
        /// caller passed it.
        /// </summary>
        private readonly string InvalidOrUnsupportCollection = Localizable.Strings.InvalidOrUnsupportedSchemaCollection_P0;

        /// <summary>
        /// A new connection starts closed.
        /// </summary>
        private ConnectionState _State = ConnectionState.Closed;
        public override ConnectionState State => _State;

        /// <summary>
        /// Metadata context the readers use to parse query text against this connection.
        /// </summary>
        public abstract DataModelContext DataModelContext { get; }
        public override string ConnectionString { get; set; }

        public int BatchSize { get; set; }

        public abstract DbException CreateException(string message, Exception inner = null);

        /// <summary>
        /// The new state is stored first, then the event fires only on a real change; calling Open
        /// twice raises StateChange once, from Closed to Open.
        /// </summary>
        protected void SetState(ConnectionState state)
        {
            var originalState = _State;
            _State = state;
            if (state == originalState)
                return;

            OnStateChange(new StateChangeEventArgs(originalState, state));
        }

        public override void Close() => SetState(ConnectionState.Closed);

        protected override void Dispose(bool disposing)
        {
            // Disposing closes the connection, so an open connection raises its Open to Closed
            // event before the base disposal runs.
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) => throw CreateException(Localizable.Messages.ChangeDatabaseAPIIsNotSupportedByThisConnector.Text);


        /// <summary>
        /// Restriction counts must agree with the RESTRICTIONS table below: TABLES 3 (catalog,
        /// schema, table), COLUMNS 3, FOREIGNKEYS 4 and DATATYPES 0.
        /// </summary>
        public override DataTable GetSchema()
        {
            var dataTable = new DataTable(SCHEMAS);
            dataTable.Columns.Add(SCHEMA_COLLECTION, typeof(string));
            dataTable.Columns.Add(RESTRICTIONS, typeof(int));
            dataTable.Rows.Add(DATATYPES, 0);
            dataTable.Rows.Add(TABLES, 3);
            dataTable.Rows.Add(COLUMNS, 3);
            dataTable.Rows.Add(FOREIGNKEYS, 4);
            return dataTable;
        }

        public override DataTable GetSchema(string collectionName)
        {
            // Names are upper-cased before matching, so "DataTypes" and "DATATYPES" both resolve.
            // TABLES, COLUMNS and FOREIGNKEYS are absent here and reach the throw below; they are
            // only served by the overload that takes restrictions.
            var name = collectionName.ToUpper();
            switch (name)
            {
                case DATATYPES: return GetDataTypes();
                case RESTRICTIONS:
                    // Both columns default to string; each row pairs a collection with one
                    // restriction name in the order restrictions are positioned, e.g. FOREIGNKEYS'
                    // fourth is CHILD_TABLE.
                    var table = new DataTable();
                    table.Columns.Add(COLLECTION_NAME);
                    table.Columns.Add(RESTRICTION_NAME);
                    table.Rows.Add(TABLES, CATALOG);
                    table.Rows.Add(TABLES, SCHEMA_NAME);
                    table.Rows.Add(TABLES, TABLE_NAME);
                    table.Rows.Add(COLUMNS, SCHEMA_NAME);
                    table.Rows.Add(COLUMNS, TABLE_NAME);
                    table.Rows.Add(COLUMNS, COLUMN_NAME);
                    table.Rows.Add(FOREIGNKEYS, PARENT_SCHEMA);
                    table.Rows.Add(FOREIGNKEYS, PARENT_TABLE);
                    table.Rows.Add(FOREIGNKEYS, CHILD_SCHEMA);
                    table.Rows.Add(FOREIGNKEYS, CHILD_TABLE);
                    return table;

                case CATALOGS:
                    return GetDatabases();
            }

            throw CreateException(string.Format(InvalidOrUnsupportCollection, collectionName));
        }

        /// <summary>
        /// CATALOGS is unsupported unless a subclass overrides this.
        /// </summary>
        protected virtual DataTable GetDatabases() => throw new NotSupportedException();

        public override DataTable GetSchema(string collectionName, string[] restrictions)
        {
            var name = collectionName.ToUpper();
            switch (name)
            {
                // The restrictions array is passed through unchanged, including null; each
                // subclass method decides how to read it.
                case TABLES: return GetTables(restrictions);
                case COLUMNS: return GetColumns(restrictions);
                case FOREIGNKEYS: return GetForeignKeys(restrictions);
                case DATATYPES: return GetDataTypes();
            }

            throw CreateException(string.Format(InvalidOrUnsupportCollection, collectionName));
        }

        protected abstract DataTable GetTables(string[] restrictions);

        protected abstract DataTable GetColumns(string[] restrictions);

        protected abstract DataTable GetForeignKeys(string[] restrictions);

        protected abstract DataTable GetDataTypes();

        public override void Open() => SetState(ConnectionState.Open);

        /// <summary>
        /// Guard that throws the connector's exception unless State is Open.
        /// </summary>
        internal void CheckConnectionState()
        {
            if (State != ConnectionState.Open)
            {
                throw CreateException(Localizable.Messages.ConnectionIsNotOpen.Text);
            }
        }
    }
}

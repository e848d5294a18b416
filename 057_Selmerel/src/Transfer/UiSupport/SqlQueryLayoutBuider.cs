/*
 * Builds a layout for a SQL statement by running it against the configured database and reading
 * the result metadata. Providers that support hierarchical queries yield a tree of layouts built
 * recursively from the reader's meta object. Other providers yield a flat layout built from the
 * ADO.NET schema table. Every layout produced carries the database info and the statement, and
 * each failure surfaces as a TransferException whose inner exception is the cause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.UiSupport
{
    public class SqlQueryLayoutBuider
    {
        /// <summary>
        /// This caps the rows PopulateDataSizes reads when widening string lengths.
        /// </summary>
        public int MaxRowsToScan { set; get; } = 1000;

        private readonly DatabaseInfo _DbInfo;
        private string _SqlStatement;

        #region constructor

        public SqlQueryLayoutBuider(DatabaseInfo dbInfo, string sqlStatement)
        {
            _DbInfo = dbInfo;
            _SqlStatement = sqlStatement;
        }
        #endregion

        public ILayout Build(IFlowContext context = null)
        {
            // The resolved text replaces the stored statement, so a later Build sees the already
            // resolved SQL.
            _SqlStatement = context is null ? _SqlStatement : context.ResolveParameters(_SqlStatement);
            return _DbInfo.GetProvider().SupportsHierarchicalQuery
                  ? BuildHierarchical()
                  : BuildFlat();
        }

        #region build flat
        private ILayout BuildFlat()
        {
            IDbProvider provider = _DbInfo.GetProvider();

            try
            {
                // Validation runs inside the try block, so this error and the no-results error
                // below are both rewrapped by the catch with the SQL text attached.
                if (!_DbInfo.IsValid(false))
                {
                    throw new TransferException(Messages.CannotBuildLayoutForThisCommand_DatabaseConnectionInformationIsEitherInvalidOrIncomplete.Text);
                }

                // The connection, command and reader are disposed in reverse order when the using
                // block ends, including when an exception is thrown.
                using (IDbConnection conn = _DbInfo.CreateAndOpenConnection())
                using (IDbCommand cmd = provider.CreateCommand(_SqlStatement, conn, _DbInfo))
                using (IDataReader reader = provider.ExecuteReader(cmd, conn, null))
                {
                    SqlQueryLayout layout = GetLayout(reader);

                    // A statement with no result columns, such as an UPDATE, yields an empty
                    // schema and is rejected.
                    if (layout.Fields.Count == 0)
                    {
                        throw new TransferException(Messages.CannotBuildLayoutForThisCommand_QueryReturnedNoResults.Text);
                    }

                    return layout;
                }
            }
            catch (Exception ex)
            {
                // The message combines the statement and the original error, and the original
                // exception is kept as the inner exception.
                string message = string.Format(Messages.ErrorRunningSQLStatementToBuildLayout_SQLP0_ErrorP1.Text, _SqlStatement, ex.Message);
                throw new TransferException(message, ex);
            }
        }
        #endregion

        #region build hierarchical
        private ILayout BuildHierarchical()
        {
            try
            {
                IDbProvider provider = _DbInfo.GetProvider();

                using (IDbConnection conn = _DbInfo.CreateAndOpenConnection())
                using (IDbCommand cmd = provider.CreateCommand(_SqlStatement, conn, _DbInfo))
                using (IDataReader reader = provider.ExecuteReader(cmd, conn, null))
                {
                    // Only a reader that also exposes IRecordReader carries the hierarchical meta
                    // object. Any other reader means the provider cannot deliver the tree.
                    if (reader is IRecordReader recordReader)
                    {
                        return GetLayout(recordReader.Meta);
                    }

                    var message = string.Format(Messages.ProviderP0DoesNotSupportsHierarchicalQueries.Text, _DbInfo.DataProvider);
                    throw new TransferException(message);
                }
            }
            catch (Exception ex)
            {
                // This wraps every failure again, keeping the original message.
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// This recurses depth-first. Referenced objects and children each get their own
        /// SqlQueryLayout, made by CreateLayout, which is attached to the parent layout in the same
        /// order as in the metadata.
        /// </summary>
        private SqlQueryLayout GetLayout(IMetaObject meta)
        {
            SqlQueryLayout layout = CreateLayout();

            layout.Name = meta.Name;
            foreach (IMetaElement element in meta.Elements)
            {
                DbLayoutField field = new DbLayoutField(element);
                layout.Fields.Add(field);
            }

            foreach (IMetaObject obj in meta.Referenced)
            {
                SqlQueryLayout referenced = GetLayout(obj);
                layout.Referenced.Add(referenced);
            }

            foreach (IMetaObject child in meta.Children)
            {
                SqlQueryLayout childLayout = GetLayout(child);
                layout.Children.Add(childLayout);
            }

            return layout;
        }
        #endregion

        #region build flat
        /// <summary>
        /// Each schema table row describes one result column. The row index i is also the ordinal
        /// passed to GetFieldType.
        /// </summary>
        private SqlQueryLayout GetLayout(IDataReader reader)
        {
            SqlQueryLayout layout = CreateLayout();
            using (DataTable schemaTable = reader.GetSchemaTable())
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    DataRow row = schemaTable.Rows[i];
                    string columnName = row.Field<string>("ColumnName");
                    object columSize = row.Field<object>("ColumnSize");

                    var field = new SqlQueryLayoutField {
                        Name = columnName.IsValidName() ? columnName : columnName.MakeValidName(),
                        AllowsNull = true,
                        ColumnName = columnName,
                        DataType = reader.GetFieldType(i).GetDataTypeForNetType()
                    };

                    // A column whose type maps to Null is treated as a string so that it gets a
                    // length.
                    if (field.DataType == DataType.Null)
                    {
                        field.DataType = DataType.String;
                    }

                    if (field.DataType == DataType.String)
                    {
                        field.Length = Convert.ToInt64(columSize);
                        // Providers report a negative size for unbounded text. For example, a
                        // ColumnSize of -1 becomes a length of 256.
                        if (field.Length < 0)
                        {
                            field.Length = 256;
                        }
                    }

                    field.IsPrimaryKey = false;
                    layout.Fields.Add(field);
                }

                return layout;
            }
        }

        #endregion

        #region populate data sizes
        /// <summary>
        /// This reads up to MaxRowsToScan rows and raises each string field's length to the longest
        /// value seen. For example, a field of length 10 that holds "abcdefghijkl" grows to 12.
        /// Fields are taken by ordinal, so the layout's field order must match the reader's
        /// columns.
        /// </summary>
        private void PopulateDataSizes(SqlQueryLayout layout, IDataReader reader)
        {
            for (int i = 0; i < MaxRowsToScan; i++)
            {
                if (!reader.Read())
                {
                    return;
                }

                for (int j = 0; j < reader.FieldCount; j++)
                {
                    DbLayoutFieldBase field = (DbLayoutFieldBase)layout.Fields[j];

                    if (field.DataType == DataType.String)
                    {
                        int? length = reader.GetValueSafe(j)?.ToString()?.Length;
                        // A null value yields a null length, the comparison is false, and the
                        // length is left unchanged.
                        if (length > field.Length)
                        {
                            field.Length = length.GetValueOrDefault();
                        }
                    }
                }
            }
        }
        #endregion

        private SqlQueryLayout CreateLayout()
        {
            var layout = new SqlQueryLayout {
                Name = "SqlLayout",
                IsSharedLayout = false,
                ReaderOptions = {DbInfo = _DbInfo},
                SqlStatement = _SqlStatement
            };

            return layout;
        }
    }
}

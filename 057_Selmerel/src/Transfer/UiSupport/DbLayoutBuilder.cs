/*
 * Builds a DbLayout for one database table. BuildRecordLayout prepares a per-table DatabaseInfo
 * and picks a provider, then gets a Table: the builder's own TableInfo when it already is a Table,
 * otherwise the schema read through the provider. The layout is filled flat, or hierarchically for
 * a hierarchical source, and both routes add each column through AddFieldToLayout. Afterwards
 * keys, indexes and connection info are attached, and user-set field values are carried over by
 * name from an old layout when one is given. DbException and CPException are rethrown as
 * LayoutBuilderException.
 */
using Selmerel.Core;

using System;
using System.Data.Common;
using System.Linq;

namespace Selmerel.Transfer.UiSupport;

    public class DbLayoutBuilder
    {
        private readonly DatabaseInfo _Info;

        /// <summary>
        /// Only the (DatabaseInfo, Table) constructor stores an actual Table here; the other two
        /// build a new TableInfo, so for them `TableInfo as Table` is null and the schema is read
        /// from the database.
        /// </summary>
        private readonly TableInfo TableInfo;

        public DbLayoutBuilder(DatabaseInfo info)
        {
            TableInfo = new TableInfo(info.TableInfo);
            _Info = info;
        }

        public DbLayoutBuilder(DatabaseInfo info, Table table)
        {
            _Info = info;
            // The Table is stored without copying, so the column changes made while building (type
            // flags, and leaf names in hierarchical builds) are made on this caller-owned object.
            TableInfo = table;
        }

        public DbLayoutBuilder(DatabaseInfo info, TableInfo tableInfo)
        {
            _Info = info;
            TableInfo = new TableInfo(tableInfo);
        }

        /// <summary>
        /// For ODBC sources, flat builds skip columns of any other type instead of failing.
        /// </summary>
        private bool IsDataTypeSupportedForOdbc(DataType dataType)
        {
            return dataType is DataType.Integer or DataType.Real or DataType.Boolean or DataType.Date or DataType.String;
        }

        public ILayout BuildRecordLayout(IDbProvider currentProvider = null, Boolean useUpperCase = true, DbLayout oldLayout = null, bool IsSource = false)
        {
            DbLayout recordLayout = null;

            try
            {
                // The per-table schema and name are set on this new DatabaseInfo, and it goes to
                // the reader and writer options, while the layout's DbInfo gets the builder's
                // _Info.
                var dbInfo = new DatabaseInfo(_Info);
                recordLayout = new DbLayout { TableName = TableInfo.Name, TableType = TableInfo.TableType};
                dbInfo.TableSchema = TableInfo.Schema;
                dbInfo.TableName = TableInfo.Name;
                recordLayout.WriterOptions.TableInfo = new TableInfo(TableInfo);
                // A provider passed by the caller takes precedence over the one obtained from the
                // connection info.
                var provider = currentProvider ?? dbInfo.GetProvider();
                recordLayout.ChangeProvider(provider, TableInfo);
                // The schema lookup uses the provider's BuildTableNameWithoutDoubleQoutes form of
                // the name, and the same name is shown in both error messages.
                var tableInfo = new TableInfo(provider.BuildTableNameWithoutDoubleQoutes(TableInfo.Name), TableInfo.Schema) { TableType = TableInfo.TableType};
                var table = TableInfo as Table ?? provider.GetTableSchema(tableInfo, dbInfo);
                if (table == null)
                {
                    throw new LayoutBuilderException(string.Format(Selmerel.Localization.Localizable.Messages.TableP0DoesNotExistInTheDatabase.Text, tableInfo.FullName));
                }

                if (!table.IsValid)
                {
                    throw new LayoutBuilderException(string.Format(Selmerel.Localization.Localizable.Messages.DatabaseDriverCouldNotReadAnyColumnsForTheTableP0.Text, tableInfo.FullName));
                }

                // The hierarchical route needs both the reader options' IsHierarchy flag and
                // IsSource; otherwise a dotted or bracketed column name makes the flat build
                // throw.
                if (recordLayout.ReaderOptions.IsHierarchy & IsSource)
                {
                    BuildHeirarchicalRecordLayout(table, dbInfo, provider, useUpperCase, recordLayout);
                }
                else
                {
                    BuildFlatRecordLayout(table, dbInfo, provider, useUpperCase, recordLayout);
                }

                // Runs after the fields are added, so the old-layout values are matched against
                // the final, de-duplicated field names.
                SetRecordLayoutProperties(oldLayout, recordLayout, dbInfo, table);
            }
            catch (DbException ex)
            {
                throw new LayoutBuilderException(ex.Message, ex);
            }
            catch (LayoutBuilderException)
            {
                // A LayoutBuilderException is passed on unchanged. Exceptions of types not caught
                // here reach the caller unwrapped.
                throw;
            }
            catch (CPException ex)
            {
                throw new LayoutBuilderException(ex.Message, ex);
            }

            return recordLayout;
        }

        private void SetRecordLayoutProperties(DbLayout oldLayout, DbLayout recordLayout, DatabaseInfo dbInfo, Table table)
        {
            // Dimension Incremental and Dimension History FieldRoles only exist in tables/layouts from v6.9 onwards
            // To determine whether a table has these roles we check whether SCD3 and SCD6 roles are defined
            recordLayout.AllowsScd3AndScd6FieldRoles = oldLayout == null || oldLayout.DbFields.Any(fld => fld.ScdFieldType is ScdFieldType.StartOfTimePeriod or ScdFieldType.TimePeriodNumber or ScdFieldType.TimePeriodType or ScdFieldType.Origin);
            // With no old layout the SCD flag above is true; an old layout lacking all four listed
            // SCD types sets it false.
            recordLayout.ForeignKeys.AddRange(table.ForeignKeys);
            recordLayout.ReferencingForeignKeys.AddRange(table.ReferencingForeignKeys);
            recordLayout.Indexes.AddRange(table.Indexes);
            recordLayout.DbInfo = _Info;
            recordLayout.ReaderOptions.DbInfo = dbInfo;
            recordLayout.WriterOptions.DbInfo = dbInfo;

            if (oldLayout != null)
            {
                PortUserCreatedValuesFromTheOldLayout(recordLayout, oldLayout);
            }
        }

        private void BuildHeirarchicalRecordLayout(Table table, DatabaseInfo dbInfo, IDbProvider provider, Boolean useUpperCase, DbLayout recordLayout)
        {
            // Columns without a dot go straight onto the top layout; a dotted name such as
            // "Orders[].Customer.Name" is split into ["Orders[]", "Customer", "Name"] and walked
            // down.
            foreach (TableColumn column in table.Columns)
            {
                if (column.Name.Contains("."))
                {
                    var splitName = column.Name.Split('.');
                    AddNodesToLayout(splitName, dbInfo, provider, column, useUpperCase, recordLayout);
                }
                else
                {
                    AddFieldToLayout(column, dbInfo, provider, useUpperCase, recordLayout);
                }
            }
        }

        private void AddNodesToLayout(string[] splitName, DatabaseInfo dbInfo, IDbProvider provider, TableColumn column,
                                        Boolean useUpperCase, DbLayout recordLayout)
        {
            // Base case: the last segment becomes the column's name, so the field added to the
            // innermost layout carries only the leaf name, e.g. "Name".
            if (splitName.Length == 1)
            {
                column.Name = splitName[0];
                AddFieldToLayout(column, dbInfo, provider, useUpperCase, recordLayout);
                return;
            }

            // A "[]" suffix marks a collection: the segment, with the brackets removed, is looked
            // up in Children; otherwise it is looked up in Referenced.
            Boolean isCollection = splitName[0].Contains("[]");
            splitName[0] = splitName[0].Replace("[]", string.Empty);
            BaseLayout layout;
            if (isCollection)
            {
                recordLayout.Children.TryGet(splitName[0], out layout);
            }
            else
            {
                recordLayout.Referenced.TryGet(splitName[0], out layout);
            }

            // An existing child is reused, so all columns that share a prefix such as "Orders"
            // land in one child layout.
            var child = layout as DbLayout;

            if (child == null)
            {
                child = new DbLayout{ Name = splitName[0] };
            }

            child.DbInfo = dbInfo;
            // The rest of the path is added before a new child is attached; it is attached only
            // when the lookup found nothing, so a reused child is never added twice.
            AddNodesToLayout(splitName.Skip(1).ToArray(), dbInfo, provider, column, useUpperCase, child);

            if (layout == null)
            {
                if (isCollection)
                {
                    recordLayout.Children.Add(child);
                }
                else
                {
                    recordLayout.Referenced.Add(child);
                }
            }
        }

        private void BuildFlatRecordLayout(Table table, DatabaseInfo dbInfo, IDbProvider provider, Boolean useUpperCase, DbLayout recordLayout)
        {
            foreach (TableColumn column in table.Columns)
            {
                String columnName = column.Name;
                // && binds tighter than ||: this throws for any name containing '[' or '.', or for
                // a BigQuery column with collections.
                if (columnName.ContainsAnyChar('[', '.') || provider.ProviderType == DataProviderType.GoogleBigQuery && column.HasCollections)
                {
                    throw new LayoutBuilderException(Selmerel.Localization.Localizable.Messages.HierarchicalLayoutNotSupported.Text);
                }

                if (_Info.DataProvider == DataProviderType.ODBC && !IsDataTypeSupportedForOdbc(column.DataType))
                {
                    continue;
                }

                AddFieldToLayout(column, dbInfo, provider, useUpperCase, recordLayout);
            }
        }

        private void AddFieldToLayout(TableColumn column, DatabaseInfo dbInfo, IDbProvider provider, Boolean useUpperCase,
                                        DbLayout recordLayout)
        {
            // Scale and length rules come from the DbTypeProcessor of dbInfo's provider, keyed by
            // the database type name; a blank or unknown name leaves the column's flags as they
            // were.
            if (!string.IsNullOrWhiteSpace(column.DbDataTypeName)
                && dbInfo.GetProvider().DbTypeProcessor.Contains(column.DbDataTypeName))
            {
                var type = dbInfo.GetProvider().DbTypeProcessor[column.DbDataTypeName];
                column.IsDecimalAllowed = type.IsScaleSupported;
                column.IsLengthRequired = type.IsLengthOrPrecisionRequired;
                column.IsLengthAllowed = type.IsLengthOrPrecisionSupported;
            }

            var field = new DbLayoutField(column);

            // Both the field name and the column name are upper-cased, but only when the provider
            // neither allows case-sensitive names nor is set to use upper-case names.
            if (!provider.AllowsCaseSensitiveFieldNames && provider.UseUpperCaseFieldNames)
            {
                field.Name = field.Name.ToUpper();
                field.ColumnName = field.ColumnName.ToUpper();
            }

            // A collection column is not added as a field; it becomes a child layout named after
            // the column, holding a single "Value" field with the column's data type and length.
            if (column.HasCollections)
            {
                var child = new DbLayout
                {
                    Name = column.Name,
                    TableName = column.Name,
                    TableType = TableInfo.TableType,
                    DbInfo = dbInfo
                };

                var childField = new DbLayoutField
                {
                    Name = "Value",
                    DataType = column.DataType,
                    Length = column.Length
                };

                child.Fields.Add(childField);
                recordLayout.Children.Add(child);
            }
            else
            {
                // The name is made unique before the field is added, and the primary-key entry
                // below uses this final name.
                field.Name = recordLayout.GetUniqueName(field.Name);
                field.Description = column.Description;
                recordLayout.Fields.Add(field);
            }

            if (field.IsPrimaryKey)
            {
                recordLayout.PrimaryKey.Add(field.Name);
            }
        }

        /*
         * This method ports the user-created values for a field as well as the layout
         * level ones from the old (existing) layout into the new one created by the
         * layout builder.
         */
        private void PortUserCreatedValuesFromTheOldLayout(DbLayout recordLayout, DbLayout oldLayout)
        {
            // Only fields whose names also exist in the old layout are updated; every other field
            // keeps the values the builder gave it.
            var dbFields = recordLayout.DbFields.Where(fld => oldLayout.Fields.Contains(fld.Name));

            foreach (var newLayoutField in dbFields)
            {
                var oldLayoutField = oldLayout.Fields[newLayoutField.Name, true] as DbLayoutField;

                // Just these four user-set values are copied; everything else on the field comes
                // from the current table schema.
                newLayoutField.DefaultValue = oldLayoutField.DefaultValue;
                newLayoutField.FactFieldType = oldLayoutField.FactFieldType;
                newLayoutField.ScdFieldType = oldLayoutField.ScdFieldType;
                newLayoutField.AggregateType = oldLayoutField.AggregateType;
            }
        }
    }

/*
 * Converts a source layout or metadata object into a layout of another record type (database,
 * delimited, Parquet, fixed length, Excel, record, aggregate mapper, report mining or Avro) by
 * copying each field through a per-type field factory. CreateLayout picks the builder by
 * RecordType; the file and database builders first pass the source through
 * BuildSourceFieldsForTreeLayout, which turns a QueryLayout into a clone with extra fields built
 * from its source object. The static field factories copy the source field and carry its measured
 * maximum length, and most file targets narrow types the format cannot hold. A fixed-length layout
 * gets its start positions and record length from SetLengthsAndPositions only after all its fields
 * are added. BuildVdmLayout chains these steps to build a SQL Server database layout from a flow
 * item's metadata, then fills unset lengths and marks a primary key if none is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Cobol;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class LayoutConverter
    {
        /// <summary>
        /// Dispatches on the target type; Unknown and Record both produce a record layout. dbInfo
        /// is read only for Database, where it must be non-null because its provider is read before
        /// anything else.
        /// </summary>
        public BaseLayout CreateLayout(BaseLayout source, RecordType layoutType, DatabaseInfo dbInfo = null)
        {
            BaseLayout layout;
            switch (layoutType)
            {
                case RecordType.Database:
                    layout = CreateDbLayout(source, dbInfo.DataProvider);
                    // For any provider other than SqlServer, the caller's DatabaseInfo replaces
                    // the one CreateDbLayout built, and the chained assignment puts that same
                    // instance on both the layout and its writer options; for SqlServer the info
                    // built by CreateDbLayout is kept.
                    if (dbInfo.DataProvider != DataProviderType.SqlServer)
                        ((DbLayout)layout).WriterOptions.DbInfo = ((DbLayout)layout).DbInfo = dbInfo;
                    break;
                case RecordType.Delimited:
                    layout = CreateDelimitedLayout(source);
                    break;
                case RecordType.Parquet:
                    layout = CreateParquetLayout(source);
                    break;
                case RecordType.FixedLength:
                    layout = CreateFixedLayout(source);
                    break;
                case RecordType.ExcelSheet:
                    layout = CreateExcelLayout(source);
                    break;
                case RecordType.Unknown:
                case RecordType.Record:
                    layout = CreateRecordLayout(source);
                    break;
                case RecordType.AggregateMapper:
                    layout = CreateAggregateMapperLayout(source);
                    break;
                case RecordType.ReportMiningDefinition:
                    layout = CreateReportMiningLayout(source);
                    break;
                case RecordType.Avro:
                    layout = CreateAvroLayout(source);
                    break;
                default:
                    // Types with no builder here, such as NoSql or Json, end up in this branch and
                    // throw.
                    throw new LayoutBuilderException(string.Format(Localizable.Messages.BuildingOfLayoutTypeP0IsNotSupported.Text, layoutType));
            }

            return layout;
        }

        /// <summary>
        /// Builds a report layout tree that mirrors the metadata: one field per element, then one
        /// nested layout per child and per referenced object, built by the same method.
        /// </summary>
        public ReportLayout CreateReportMiningLayout(IMetaObject source)
        {
            ReportLayout reportLayout = new ReportLayout
            {
                Name = source.Name,
                RegionType = RegionType.Data
            };

            // The owning object is passed with each element because a COBOL element's start column
            // is measured against the object's first element.
            foreach (IMetaElement field in source.Elements)
                reportLayout.Fields.Add(CreateReportMiningField(field, source));

            foreach (IMetaObject child in source.Children)
            {
                var childLayout = CreateReportMiningLayout(child);
                reportLayout.Children.Add(childLayout);
            }

            foreach (IMetaObject referenced in source.Referenced)
            {
                var referencedLayout = CreateReportMiningLayout(referenced);
                reportLayout.Referenced.Add(referencedLayout);
            }

            return reportLayout;
        }

        /// <summary>
        /// The visited list is shared by the whole walk and names are never removed, so the count
        /// is per name across everything built so far, not per path. A child or referenced object
        /// whose name already appears more than 10 times is skipped; at exactly 10 it is built once
        /// more, making 11, so a self-referencing schema stops expanding.
        /// </summary>
        public RecordLayout CreateRestLayout(IMetaObject source, List<string> visited = null)
        {
            if (visited == null) visited = new List<string>();

            var layout = new RecordLayout
            {
                Name = source.Name
            };

            // The name is recorded before the children are walked, so a child that refers back to
            // this object already sees it counted.
            visited.Add(source.Name);

            // Only the first matching pattern adds a field, so each element adds at most one.
            foreach (var element in source.Elements)
            {
                // An element that matches none of the four types adds no field.
                if (element is RecordField record)
                    layout.Fields.Add(GetRecordField(record));

                else if (element is ReportLayoutField field)
                    layout.Fields.Add(new RecordField
                    {
                        Name = field.Name,
                        DataType = field.DataType,
                        DefaultValue = field.DefaultValue
                    });

                else if (element is OpenApiMetaElement openApiField)
                    layout.Fields.Add(GetOpenApiField(openApiField));
                else if (element is MetaElement metaField)
                    layout.Fields.Add(new RecordField(metaField)
                    {
                        DefaultValue = metaField.DefaultValue
                    });
            }

            foreach (var child in source.Children)
            {
                if (visited.Count(v => v == child.Name) > 10)
                    continue;

                var childLayout = CreateRestLayout(child, visited);
                layout.Children.Add(childLayout);
            }

            // Referenced objects use the same limit and the same visited list as the children, so
            // names counted under children also count here.
            foreach (var child in source.Referenced)
            {
                if (visited.Count(v => v == child.Name) > 10)
                    continue;

                var childLayout = CreateRestLayout(child, visited);
                layout.Referenced.Add(childLayout);
            }

            return layout;
        }

        /// <summary>
        /// Builds a field from an OpenAPI element, keeping its multipart settings and taking a
        /// default value from the chain in SetDefaultValue.
        /// </summary>
        private static RecordField GetOpenApiField(OpenApiMetaElement field)
        {
            return new RecordField(field)
            {
                DefaultValue = SetDefaultValue(field),
                Content = field.Content,
                ContentType = field.ContentType,
                MultipartFieldType = field.RestFieldType,
                DestinationFolder = field.DestinationFolder,
                DataType = field.DataType,
                DefaultName = field.DefaultName
            };
        }

        /// <summary>
        /// Uses DefaultValue if it is non-empty, otherwise Content if non-empty, otherwise
        /// DestinationFolder, which may itself be null or empty. Example: DefaultValue "" and
        /// Content "a.txt" give "a.txt".
        /// </summary>
        private static string SetDefaultValue(OpenApiMetaElement field)
        {
            if (!string.IsNullOrEmpty(field.DefaultValue))
                return field.DefaultValue;

            return SetDefaultValueFromContentOrDestination(field);
        }

        private static string SetDefaultValueFromContentOrDestination(OpenApiMetaElement field)
        {
            return !String.IsNullOrEmpty(field.Content) ? field.Content : field.DestinationFolder;
        }

        /// <summary>
        /// Only the listed properties are carried into the new field; anything else keeps the
        /// RecordField defaults.
        /// </summary>
        private static RecordField GetRecordField(RecordField record)
        {
            var recordField = new RecordField
            {
                Name = record.Name,
                MultipartFieldType = record.MultipartFieldType,
                ContentType = record.ContentType,
                Content = record.Content,
                DestinationFolder = record.DestinationFolder,
                DefaultValue = SetDefaultValue(record),
                DataType = record.DataType,
                DefaultName = record.DefaultName
            };

            return recordField;
        }

        /// <summary>
        /// Same fallback chain as the OpenAPI overload: DefaultValue, then Content, then
        /// DestinationFolder.
        /// </summary>
        private static string SetDefaultValue(RecordField record)
        {
            if (!string.IsNullOrEmpty(record.DefaultValue))
                return record.DefaultValue;

            if (!string.IsNullOrEmpty(record.Content))
                return record.Content;

            return record.DestinationFolder;
        }

        /// <summary>
        /// With no DisplayMeta the result is an empty DbLayout with no name, returned before any
        /// adjustment. A tree is flattened into a record layout and converted; otherwise the item's
        /// own layout is converted if it has one, and if it has none the empty layout goes on
        /// through the adjustment steps.
        /// </summary>
        public static DbLayout BuildVdmLayout(IFlowItemDataWithDualMetas itemData)
        {
            var converter = new LayoutConverter();

            var admLayout = new DbLayout();
            if (itemData.DisplayMeta == null)
            {
                return admLayout;
            }

            if (itemData.DisplayMeta.IsTree())
            {
                var meta = itemData.DisplayMeta;

                IMetaObject flatMetaRoot;

                // A root with no elements of its own and exactly one referenced object is treated
                // as a wrapper, so that object is flattened instead. Example: a root with zero
                // elements referencing only "Orders" flattens "Orders".
                if (meta.Referenced.Count == 1 && meta.Elements.Count == 0)
                {
                    flatMetaRoot = meta.Referenced[0];
                }
                else
                {
                    flatMetaRoot = meta;
                }

                var flatMeta = flatMetaRoot.GetFlattenedObject();
                var layout = converter.CreateRecordLayout(flatMeta);

                // SqlServer is passed so that CreateLayout keeps the DatabaseInfo built by
                // CreateDbLayout instead of this new empty one.
                admLayout = (DbLayout)converter.CreateLayout(layout, RecordType.Database, new DatabaseInfo { DataProvider = DataProviderType.SqlServer });
            }
            else
            {
                if (itemData is IHasLayout { Layout: not null } hasLayout)
                {
                    var layout = hasLayout.Layout;
                    admLayout = (DbLayout)converter.CreateLayout(layout, RecordType.Database, new DatabaseInfo { DataProvider = DataProviderType.SqlServer });
                }
            }

            AdjustVdmLayoutFieldLengths(admLayout);
            CheckAndAssignPrimaryKey(admLayout);

            // The item's name replaces the name taken from the source layout during conversion.
            admLayout.Name = itemData.Name;

            return admLayout;
        }

        /// <summary>
        /// Existing keys are left alone; if none is set and there is at least one field, the first
        /// field becomes the key. A layout with no fields stays unchanged.
        /// </summary>
        private static void CheckAndAssignPrimaryKey(DbLayout admLayout)
        {
            var hasPrimaryKey = admLayout.DbFields.Any(fld => fld.IsPrimaryKey);

            if (hasPrimaryKey)
                return;

            if (admLayout.DbFields.GetCount() > 0)
                admLayout.DbFields.First().IsPrimaryKey = true;
        }

        /// <summary>
        /// Runs the same record-to-database conversion and length fill as the flow-item overload,
        /// without primary-key assignment or naming.
        /// </summary>
        public static void BuildVdmLayout(IMetaObject meta)
        {
            var converter = new LayoutConverter();

            var layout = converter.CreateRecordLayout(meta);

            var admLayout = (DbLayout)converter.CreateLayout(layout, RecordType.Database, new DatabaseInfo { DataProvider = DataProviderType.SqlServer });

            AdjustVdmLayoutFieldLengths(admLayout);
        }

        /// <summary>
        /// A Length or DecimalLength of -1 marks a value not yet set. Every field is cast to
        /// DbLayoutField, so the layout must contain only database fields.
        /// </summary>
        private static void AdjustVdmLayoutFieldLengths(BaseLayout layout)
        {
            foreach (DbLayoutField field in layout.Fields)
            {
                if (field.Length == -1)
                {
                    // Example: an Integer with Length -1 and DecimalLength -1 ends as Length 100
                    // and DecimalLength 50, and the next check then leaves 50 alone; a Decimal
                    // with both at -1 ends as 0 and 0.
                    field.Length = field.DataType is DataType.String or DataType.Integer ? 100 : 0;

                    if (field.DataType == DataType.Integer)
                        field.DecimalLength = 50;
                }

                if (field.DecimalLength == -1)
                {
                    field.DecimalLength = 0;
                }
            }
        }

        /// <summary>
        /// Only fields are copied; the new record layout gets no name or id from the source.
        /// </summary>
        public BaseLayout CreateRecordLayout(BaseLayout source)
        {
            var layout = new RecordLayout();
            foreach (var field in source.Fields)
            {
                layout.Fields.Add(CreateField(field, RecordType.Record));
            }
            return layout;
        }

        /// <summary>
        /// Each element becomes a RecordField; considerHeader has no effect for this target.
        /// </summary>
        public BaseLayout CreateRecordLayout(IMetaObject source)
        {
            var layout = new RecordLayout
            {
                Name = source.Name
            };

            foreach (var field in source.Elements)
            {
                layout.Fields.Add(CreateField(field, RecordType.Record, considerHeader: true));
            }
            return layout;
        }

        /// <summary>
        /// Database fields also pass their aggregate function on to the new fields.
        /// </summary>
        public BaseLayout CreateAggregateMapperLayout(BaseLayout source)
        {
            var layout = new AggregateMapperLayout();
            foreach (var field in source.Fields)
            {
                layout.Fields.Add(CreateField(field, RecordType.AggregateMapper));
            }

            return layout;
        }

        /// <summary>
        /// The container is a plain RecordLayout even though its fields are aggregate mapper
        /// fields.
        /// </summary>
        public BaseLayout CreateAggregateMapperLayout(IMetaObject source)
        {
            var layout = new RecordLayout();
            foreach (var field in source.Elements)
            {
                layout.Fields.Add(CreateField(field, RecordType.AggregateMapper, considerHeader: true));
            }
            return layout;
        }

        /// <summary>
        /// Reader and writer options are copied into Excel-specific ones, and each field is
        /// narrowed to a file-safe type before any file format from the source is copied over.
        /// </summary>
        public ExcelLayout CreateExcelLayout(BaseLayout source)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new ExcelLayout
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
                ReaderOptions = new ExcelReaderOptions(sourceWithUpdatedFields.ReaderOptions),
                WriterOptions = new ExcelWriterOptions(sourceWithUpdatedFields.WriterOptions)
            };
            foreach (var field in sourceWithUpdatedFields.Fields)
            {
                var excelField = CreateExcelField(field);

                MakeDataTypesCompatibleWithFiles(excelField);

                if (field is FileField fileField)
                    excelField.Format = fileField.Format;

                layout.Fields.Add(excelField);
            }

            // A database source makes the sheet read and write a header row, whatever the copied
            // options said.
            if (sourceWithUpdatedFields is DbLayout)
            {
                layout.ReaderOptions.FirstRowContainsHeaders = true;
                layout.WriterOptions.FirstRowContainsHeaders = true;
            }

            return layout;
        }

        /// <summary>
        /// Narrows types that these file formats do not keep. TimeStamp becomes Date, and spatial
        /// values become String.
        /// </summary>
        private static void MakeDataTypesCompatibleWithFiles(BaseField field)
        {
            if (field.DataType == DataType.TimeStamp)
                field.DataType = DataType.Date;
            else if (field.DataType == DataType.SpatialType)
                field.DataType = DataType.String;
        }

        /// <summary>
        /// fieldFilter drops any field for which it returns false. Default formats are applied only
        /// to database fields, and only when formats is given.
        /// </summary>
        public DelimitedLayout CreateDelimitedLayout(BaseLayout source, DefaultFormats formats = null, Func<BaseField, bool> fieldFilter = null)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new DelimitedLayout
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
                ReaderOptions = new DelimitedReaderOptions(sourceWithUpdatedFields.ReaderOptions),
                WriterOptions = new DelimitedWriterOptions(sourceWithUpdatedFields.WriterOptions)
            };

            foreach (var field in sourceWithUpdatedFields.Fields)
            {
                if (fieldFilter != null && !fieldFilter(field))
                    continue;

                var delimitedField = CreateDelimitedField(field);

                MakeDataTypesCompatibleWithFiles(delimitedField);

                if (field is DbLayoutField dbLayoutField)
                {
                    // this field ignore condition is needed for upsert mode
                    if (!source.IsFieldWritable(dbLayoutField))
                        delimitedField.IsWritable = false;

                    // This runs before the FileField check below, so a format from a file source
                    // overrides the default chosen here.
                    if (formats != null)
                        AssignDefaultFormats(dbLayoutField, delimitedField, formats);
                }

                if (field is FileField fileField)
                    delimitedField.Format = fileField.Format;

                layout.Fields.Add(delimitedField);
                // Database fields take their column name as the header, so the header row matches
                // the table's columns.
                if (field is DbLayoutField dbField)
                    delimitedField.Header = dbField.ColumnName;
            }

            // As with Excel, a database source turns on the header row for reading and writing.
            if (sourceWithUpdatedFields is DbLayout)
            {
                layout.ReaderOptions.FirstRowContainsHeaders = true;
                layout.WriterOptions.FirstRowContainsHeaders = true;
            }

            return layout;
        }

        /// <summary>
        /// The DataType is checked first, then CoreDbType. Example: a TimeStamp field takes
        /// TimeStampFormat even if its CoreDbType is Date. The Decimal case overwrites any earlier
        /// format, possibly with null.
        /// </summary>
        private void AssignDefaultFormats(DbLayoutField field, DelimitedLayoutField delimitedField, DefaultFormats formats)
        {
            delimitedField.Format = field.DataType switch
            {
                DataType.TimeStamp => formats.TimeStampFormat,
                DataType.Boolean => formats.BooleanFormat,
                DataType.Decimal => GetDecimalFormat(field),
                DataType.DateTimeWithOffset => formats.DateTimeOffsetFormat,
                _ => field.CoreDbType switch
                {
                    CoreDbType.SmallDateTime => formats.SmallDateTimeFormat,
                    CoreDbType.Date => formats.DateFormat,
                    CoreDbType.Time => formats.TimeFormat,
                    CoreDbType.DateTime => formats.DateTimeFormat,
                    CoreDbType.DateTime2 or CoreDbType.Timestamp or CoreDbType.SqlSqdbType_DATETIMEOFFSET
                        // ignore Oracle, mysql and teradata types because their formats are determined by the parent (Date/ DateTime / Time) field's data type
                        or CoreDbType.Oracle_DATETIME or CoreDbType.DateTime_MySql or CoreDbType.Time_MySql or CoreDbType.TIMESTAMP_MySql or CoreDbType.Time_Teradata or CoreDbType.Timestamp_Teradata
                        => delimitedField.Format, // do not want to override the format possibly coming from a file
                    _ => delimitedField.Format,
                },
            };
        }

        /// <summary>
        /// Builds a .NET fixed-point format string from the scale. Example: DecimalLength 2 gives
        /// "F2"; 0 or -1 gives null.
        /// </summary>
        private string GetDecimalFormat(DbLayoutField field)
        {
            if (field.DecimalLength >= 1)
                return $"F{field.DecimalLength}";

            return null;
        }

        /// <summary>
        /// Unlike the Excel and delimited builders, this sets the header row for every source, not
        /// only database sources, and takes database column names as headers.
        /// </summary>
        BaseLayout CreateAvroLayout(BaseLayout source)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new AvroLayout
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
                ReaderOptions = new AvroReaderOptions(sourceWithUpdatedFields.ReaderOptions),
                WriterOptions = new AvroWriterOptions(sourceWithUpdatedFields.WriterOptions)
            };

            foreach (var field in sourceWithUpdatedFields.Fields)
            {
                var avroField = CreateAvroField(field);

                MakeDataTypesCompatibleWithFiles(avroField);

                if (field is FileField fileField)
                    avroField.Format = fileField.Format;

                layout.Fields.Add(avroField);

                if (field is DbLayoutField dbField)
                    avroField.Header = dbField.ColumnName;
            }

            layout.ReaderOptions.FirstRowContainsHeaders = true;
            layout.WriterOptions.FirstRowContainsHeaders = true;

            return layout;
        }

        /// <summary>
        /// Only the name and id are carried over; the result has no fields.
        /// </summary>
        public SqlQueryLayout CreateSQLQueryLayout(BaseLayout layout, DataProviderType dataProviderType)
        {
            var sqlLayout = new SqlQueryLayout
            {
                Name = layout.Name,
                Id = layout.Id
            };
            return sqlLayout;
        }

        /// <summary>
        /// The table name comes from a database source's table name, or else from the layout name.
        /// Fields are read from the source's Meta.Elements rather than its Fields, and elements
        /// that are not BaseField are skipped.
        /// </summary>
        public DbLayout CreateDbLayout(BaseLayout source, DataProviderType dataProviderType)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new DbLayout()
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
            };

            if (sourceWithUpdatedFields is DbLayout sourceDbLayout)
            {
                layout.TableName = sourceDbLayout.TableName;
            }
            else
            {
                layout.TableName = sourceWithUpdatedFields.Name;
            }
            layout.ReaderOptions = new DbReaderOptions(sourceWithUpdatedFields.ReaderOptions);
            // The writer options are then replaced whole, so this DatabaseInfo does not survive;
            // the replacement is built from the source's options and the new layout, with its own
            // new DatabaseInfo.
            layout.WriterOptions.DbInfo = new DatabaseInfo();
            layout.WriterOptions = new DbWriterOptions(sourceWithUpdatedFields.WriterOptions, layout)
            {
                DbInfo = new DatabaseInfo()
            };

            // don't copy dbInfo if the destination provider is the same as the source provider, in which case obviously,
            // it is a temp database for dataflow intermediate data
            if (sourceWithUpdatedFields is DbLayout dbLayout && dataProviderType == dbLayout.DbInfo.DataProvider)
            {
                // The copy keeps the source connection but clears the table name and asks for a
                // new table to be created.
                layout.DbInfo = new DatabaseInfo(dbLayout.DbInfo)
                {
                    TableName = string.Empty,
                    CreateNewTable = true
                };
                // The copied info may have no TableInfo, so one is created before its schema is
                // cleared.
                layout.DbInfo.TableInfo ??= new TableInfo();
                layout.DbInfo.TableInfo.Schema = string.Empty;
            }
            else
            {
                layout.DbInfo.DataProvider = dataProviderType;
            }

            // This provider is the one in effect before ChangeProvider, so only field names are
            // upper-cased at this stage.
            var provider = layout.DbInfo.GetProvider();

            foreach (var field in sourceWithUpdatedFields.Meta.Elements)
            {
                if (field is not BaseField baseField)
                    continue;

                var dbLayoutField = CreateDbLayoutField(baseField);

                if (provider is { AllowsCaseSensitiveFieldNames: false, UseUpperCaseFieldNames: true })
                {
                    dbLayoutField.Name = baseField.Name.ToUpper();
                }

                layout.Fields.Add(dbLayoutField);
            }

            // Switches the layout to the target provider using the current table info.
            layout.ChangeProvider(dataProviderType, layout.DbInfo.TableInfo);

            // Read again after the switch so that both Name and ColumnName are upper-cased when
            // the provider in effect then allows only upper-case names. Example: "OrderId" becomes
            // "ORDERID" in both.
            provider = layout.DbInfo.GetProvider();

            if (provider is { AllowsCaseSensitiveFieldNames: false, UseUpperCaseFieldNames: true })
            {
                foreach (DbLayoutField field in layout.Fields)
                {
                    field.Name = field.Name.ToUpper();
                    field.ColumnName = field.ColumnName.ToUpper();
                }
            }

            return layout;
        }

        /// <summary>
        /// Builds a database layout straight from metadata using the caller's DatabaseInfo, which
        /// must be non-null because its provider is read below. Every element becomes a field, with
        /// no BaseField filter.
        /// </summary>
        public DbLayout CreateDbLayout(IMetaObject meta, DatabaseInfo dbInfo)
        {
            var layout = new DbLayout
            {
                Name = meta.Name,
                TableName = meta.Name,
                ReaderOptions = new DbReaderOptions(),
                WriterOptions = { DbInfo = dbInfo },
            };

            // This replaces the writer options set in the initializer with new ones holding the
            // same dbInfo.
            layout.WriterOptions = new DbWriterOptions { DbInfo = dbInfo };

            var provider = layout.DbInfo.GetProvider();

            foreach (var field in meta.Elements)
            {
                var dbLayoutField = CreateDbLayoutField(field);

                if (provider is { AllowsCaseSensitiveFieldNames: false, UseUpperCaseFieldNames: true })
                {
                    dbLayoutField.Name = field.Name.ToUpper();
                }

                layout.Fields.Add(dbLayoutField);
            }

            layout.ChangeProvider(dbInfo.DataProvider, layout.DbInfo.TableInfo);

            provider = layout.DbInfo.GetProvider();

            // When the provider allows mixed-case names, the layout is returned without touching
            // ColumnName.
            if (provider is not { AllowsCaseSensitiveFieldNames: false, UseUpperCaseFieldNames: true })
                return layout;

            foreach (DbLayoutField field in layout.Fields)
            {
                field.Name = field.Name.ToUpper();
                field.ColumnName = field.ColumnName.ToUpper();
            }

            return layout;
        }

        /// <summary>
        /// Reader and writer options are copied into Parquet-specific ones. Unlike the Excel and
        /// delimited builders, no header flags or file formats are set here.
        /// </summary>
        public ParquetLayout CreateParquetLayout(BaseLayout source)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new ParquetLayout()
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
                ReaderOptions = new ParquetReaderOptions(sourceWithUpdatedFields.ReaderOptions),
                WriterOptions = new(sourceWithUpdatedFields.WriterOptions)
            };

            foreach (var field in sourceWithUpdatedFields.Fields)
            {
                var parquetField = CreateParquetField(field);

                // Parquet does not have TimeStamp, so it is stored as Date. No other types
                // are narrowed here.
                if (parquetField.DataType == DataType.TimeStamp)
                    parquetField.DataType = DataType.Date;

                layout.Fields.Add(parquetField);
            }

            return layout;
        }

        /// <summary>
        /// The delimiter set in the initializer is lost when the reader options are replaced from
        /// the source, so it is set again below for sources that are not fixed-length layouts; a
        /// fixed-length source keeps its own copied delimiter.
        /// </summary>
        public FixedLayout CreateFixedLayout(BaseLayout source)
        {
            var sourceWithUpdatedFields = BuildSourceFieldsForTreeLayout(source);

            var layout = new FixedLayout
            {
                Name = sourceWithUpdatedFields.Name,
                Id = sourceWithUpdatedFields.Id,
                ReaderOptions = { RecordDelimiter = "\r\n" }
            };

            layout.ReaderOptions = new FixedReaderOptions(sourceWithUpdatedFields.ReaderOptions);
            layout.WriterOptions = new FixedWriterOptions(sourceWithUpdatedFields.WriterOptions);

            if (sourceWithUpdatedFields is not FixedLayout)
            {
                layout.ReaderOptions.RecordDelimiter = "\r\n";
            }

            // Fields whose type cannot be stored in a fixed-length file are skipped, because
            // CreateFixedLayoutField would return null for them.
            foreach (var field in sourceWithUpdatedFields.Meta.Elements)
            {
                if (!IsDataTypeSupportedInFixedLengthFiles(field.DataType))
                {
                    continue;
                }

                var fixedLayoutField = CreateFixedLayoutField(field);

                if (fixedLayoutField.DataType == DataType.TimeStamp)
                    fixedLayoutField.DataType = DataType.Date;

                layout.Fields.Add(fixedLayoutField);
            }

            // Positions can only be assigned once every field is in place, since each start
            // depends on the lengths before it.
            SetLengthsAndPositions(layout);

            return layout;
        }

        /// <summary>
        /// Database, fixed and query fields pass their declared Length on as the measured maximum;
        /// any other BaseField passes its own measured value, and an element that is not a
        /// BaseField leaves the destination's value unchanged.
        /// </summary>
        private static void SetMaxFieldLength(IMetaElement sourceField, BaseField destinationField)
        {
            destinationField.MaxFieldLengthInLayoutBuilding = sourceField switch
            {
                DbLayoutField dbLayoutField => dbLayoutField.Length,
                FixedLayoutField fixedLayoutField => fixedLayoutField.Length,
                QueryLayoutField queryLayout => queryLayout.Length,
                BaseField baseField => baseField.MaxFieldLengthInLayoutBuilding,
                _ => destinationField.MaxFieldLengthInLayoutBuilding
            };
        }
        /// <summary>
        /// Boolean, Decimal, TimeStamp and every other type are rejected, so callers drop such
        /// fields.
        /// </summary>
        private static bool IsDataTypeSupportedInFixedLengthFiles(DataType dataType)
        {
            // Integer, Real and Date, plus String, count as supported.
            return dataType is DataType.Integer or DataType.Real or DataType.Date || dataType == DataType.String;
        }

        /// <summary>
        /// An Integer whose largest measured value exceeds long.MaxValue becomes Decimal. A Decimal
        /// whose largest absolute value is above 0.01 is sized from it: digits is log10 rounded to
        /// the nearest whole number plus one, and Length adds the decimal places. Example: 12345.67
        /// with 2 places gives log10 4.09, rounded to 4, so 5 digits, Length 7 and DecimalLength 2;
        /// 99999 rounds log10 up to 5 and gives 6 digits.
        /// </summary>
        private static void SetNumericDataType(IMetaElement field, DbLayoutField dbField)
        {
            if (dbField != null && dbField.DataType == DataType.Integer && dbField.MaxNumericValueInLayoutBuilding > long.MaxValue)
            {
                dbField.DataType = DataType.Decimal;
            }

            if (dbField.DataType == DataType.Decimal)
            {
                if (field is BaseField baseField && Math.Abs(baseField.MaxNumericValueInLayoutBuilding) > 0.01)
                {
                    double n = Math.Abs(baseField.MaxNumericValueInLayoutBuilding);
                    var digits = Convert.ToInt32(Math.Log10(n)) + 1;

                    dbField.DecimalLength = baseField.MaxDecimalPlacesInLayoutBuilding;
                    dbField.Length = digits + dbField.DecimalLength;

                    // A more specific CoreDbType already on the field is kept.
                    if (dbField.CoreDbType == CoreDbType.Unknown)
                    {
                        dbField.CoreDbType = CoreDbType.Decimal;
                    }
                }
            }
        }

        /// <summary>
        /// A layout that is not a QueryLayout is returned as the same instance. For a query layout,
        /// the fields built from its source object are appended to a clone rather than to the
        /// source.
        /// </summary>
        private BaseLayout BuildSourceFieldsForTreeLayout(BaseLayout layout)
        {
            if (layout is not QueryLayout queryLayout)
            {
                return layout;
            }

            var layoutWithNewFields = layout.Clone();

            foreach (var newField in queryLayout.BuildFieldsForSourceObject())
            {
                layoutWithNewFields.Fields.Add(newField);
            }

            return layoutWithNewFields;
        }
        /// <summary>
        /// Used only when a fixed-length field has no declared or measured width. Example: a String
        /// with nothing measured gets 40 characters.
        /// </summary>
        private static int GetDefaultLength(DataType dataType)
        {
            return dataType switch
            {
                DataType.String => 40,
                DataType.Boolean => 1,
                DataType.Decimal => 30,
                DataType.Integer => 20,
                DataType.Date => 25,
                _ => 20,
            };
        }
        /// <summary>
        /// Numbers are right-aligned and everything else left-aligned within the field width.
        /// </summary>
        private static Alignment SetAlignment(FixedLayoutField field)
        {
            return field.DataType switch
            {
                DataType.Integer or DataType.Decimal => Alignment.Right,
                _ => Alignment.Left
            };
        }
        /// <summary>
        /// Start positions are zero-based and each field begins where the previous one ends.
        /// Example: lengths 10, 0 with a measured 5, and 20 give starts 0, 10 and 15 and a record
        /// length of 35. Every field is cast to FixedLayoutField.
        /// </summary>
        public static void SetLengthsAndPositions(FixedLayout fixedLayout)
        {
            int position = 0, recordLength = 0;

            for (int i = 0; i < fixedLayout.Fields.Count; i++)
            {
                var fixedLayoutField = (FixedLayoutField)fixedLayout.Fields[i];
                fixedLayoutField.StartPosition = position;

                // A non-zero length is taken as it is. A zero length falls back to the width
                // measured during layout building, and -1 means no width was measured. With no
                // explicit or measured length, the field takes no width and the running position
                // stays where it is.
                if (fixedLayoutField.Length == 0 && fixedLayoutField.MaxFieldLengthInLayoutBuilding != -1)
                {
                    fixedLayoutField.Length = fixedLayoutField.MaxFieldLengthInLayoutBuilding;
                }

                position += (int)fixedLayoutField.Length;

                // The record length adds every field's final Length, including a field of zero
                // length.
                recordLength += (int)fixedLayoutField.Length;
            }

            fixedLayout.RecordLength = recordLength;
        }

        /// <summary>
        /// Overload for fields that are already BaseField. Delimited, Excel and Avro go through the
        /// factories that clear the primary key flag and carry the measured length, but no type
        /// narrowing is done here. Parquet and Reconcile have no case and throw.
        /// </summary>
        public static BaseField CreateField(BaseField source, RecordType destinationFieldType)
        {
            return destinationFieldType switch
            {
                RecordType.NoSql => CreateNoSqlLayoutField(source),
                RecordType.Database => CreateDbLayoutField(source),
                RecordType.Delimited => CreateDelimitedField(source),
                RecordType.ExcelSheet => CreateExcelField(source),
                RecordType.FixedLength => CreateFixedLayoutField(source),
                RecordType.Record => new RecordField(source),
                RecordType.Dataprep => new RecordField(source), // we dont change data type herein record builder
                RecordType.AggregateMapper => CreateAggregateMapperField(source),
                RecordType.Avro => CreateAvroField(source),
                _ => throw new TransferException(string.Format(Localizable.Messages.CannotCreateFieldForRecordTypeP0.Text, destinationFieldType))
            };
        }

        /// <summary>
        /// Returns an empty layout of the requested kind; Reconcile maps to a plain RecordLayout,
        /// and Parquet is not handled, so it throws.
        /// </summary>
        public static BaseLayout CreateLayout(RecordType layoutType)
        {
            return layoutType switch
            {
                RecordType.NoSql => new NoSqlLayout(),
                RecordType.VectorDb => new VectorDbLayout(),
                RecordType.Database => new DbLayout(),
                RecordType.Delimited => new DelimitedLayout(),
                RecordType.ExcelSheet => new ExcelLayout(),
                RecordType.FixedLength => new FixedLayout(),
                RecordType.Record => new RecordLayout(),
                RecordType.Json => new JsonLayout(),
                RecordType.Markdown => new MarkdownLayout(),
                RecordType.Reconcile => new RecordLayout(),
                RecordType.Avro => new AvroLayout(),
                _ => throw new TransferException(string.Format(Localizable.Messages.CannotCreateLayoutForRecordTypeP0.Text, layoutType))
            };
        }

        /// <summary>
        /// For FixedLength this returns null when the element's type is unsupported, so callers
        /// must handle a null field. Delimited, Parquet, Excel, fixed, Json and Markdown fields are
        /// narrowed to file-safe types; Parquet here also turns spatial values into String, unlike
        /// CreateParquetLayout. Avro and the other targets are not narrowed.
        /// </summary>
        public static BaseField CreateField(IMetaElement source, RecordType destinationFieldType, bool considerHeader = true)
        {
            BaseField layoutField;

            switch (destinationFieldType)
            {
                case RecordType.NoSql:
                    layoutField = new NoSqlLayoutField(source);
                    break;
                case RecordType.VectorDb:
                    layoutField = new VectorDbLayoutField(source);
                    break;
                case RecordType.Database:
                    layoutField = CreateDbLayoutField(source);
                    break;
                case RecordType.Delimited:
                    layoutField = new DelimitedLayoutField(source);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                case RecordType.Parquet:
                    layoutField = new ParquetLayoutField(source);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                case RecordType.ExcelSheet:
                    layoutField = new ExcelLayoutField(source);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                case RecordType.FixedLength:

                    // Returning here keeps MakeDataTypesCompatibleWithFiles from being handed a
                    // null field.
                    if (!IsDataTypeSupportedInFixedLengthFiles(source.DataType))
                    {
                        return null;
                    }

                    layoutField = CreateFixedLayoutField(source, considerHeader);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                case RecordType.Record:
                    layoutField = new RecordField(source);
                    break;
                case RecordType.AggregateMapper:
                    layoutField = new AggregateMapperField(source);
                    break;
                case RecordType.Reconcile:
                    layoutField = new ReconcileField(source);
                    break;
                case RecordType.Avro:
                    layoutField = new AvroLayoutField(source);
                    break;
                case RecordType.Dataprep:
                    layoutField = new RecordField(source);
                    break;
                case RecordType.Json:
                    layoutField = new JsonLayoutField(source);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                case RecordType.Markdown:
                    layoutField = new MarkdownLayoutField(source);
                    MakeDataTypesCompatibleWithFiles(layoutField);
                    break;
                default:
                    throw new TransferException(string.Format(Localizable.Messages.CannotCreateFieldForRecordTypeP0.Text, destinationFieldType));
            }

            return layoutField;
        }

        /// <summary>
        /// An existing database field is copied as it is. A query field supplies column name,
        /// length, scale and core type. A fixed field supplies its width for strings, its width as
        /// the measured maximum, and the numeric sizing. Other fields are adjusted only as
        /// described below.
        /// </summary>
        public static DbLayoutField CreateDbLayoutField(IMetaElement field)
        {
            DbLayoutField dbLayoutField;
            if (field is DbLayoutField dbLayout)
            {
                dbLayoutField = new DbLayoutField(dbLayout);
            }
            else
            {
                dbLayoutField = new DbLayoutField(field);
            }

            if (field is QueryLayoutField queryLayout)
            {
                dbLayoutField.ColumnName = queryLayout.Name;
                dbLayoutField.Length = queryLayout.Length;
                dbLayoutField.DecimalLength = queryLayout.DecimalLength;
                dbLayoutField.CoreDbType = queryLayout.CoreDbType;
            }
            else if (field is FixedLayoutField fixedField)
            {
                if (dbLayoutField.DataType == DataType.String)
                    dbLayoutField.Length = fixedField.Length;

                SetMaxFieldLength(fixedField, dbLayoutField);

                SetNumericDataType(fixedField, dbLayoutField);
            }
            else if (field is not DbLayoutField)
            {
                // An element that is not a BaseField, or whose runtime type is not string, keeps
                // the values the constructor set.
                if (field is not BaseField baseField || field.Type != typeof(string))
                {
                    return dbLayoutField;
                }

                // A measured width above zero becomes the column length; otherwise the numeric
                // sizing in SetNumericDataType is tried.
                if (baseField.MaxFieldLengthInLayoutBuilding > 0)
                {
                    dbLayoutField.Length = baseField.MaxFieldLengthInLayoutBuilding;
                }
                else
                {
                    SetNumericDataType(field, dbLayoutField);
                }
            }

            return dbLayoutField;
        }

        /// <summary>
        /// An existing NoSQL field goes through its copy constructor; any other element is
        /// converted through the general constructor.
        /// </summary>
        public static NoSqlLayoutField CreateNoSqlLayoutField(IMetaElement field)
        {
            if (field is NoSqlLayoutField noSqlLayout)
            {
                return new NoSqlLayoutField(noSqlLayout);
            }

            return new NoSqlLayoutField(field);
        }

        /// <summary>
        /// Same pattern as the NoSQL factory, for vector database fields.
        /// </summary>
        public static VectorDbLayoutField CreateVectorDbLayoutField(IMetaElement field)
        {
            if (field is VectorDbLayoutField vectorDbLayout)
            {
                return new VectorDbLayoutField(vectorDbLayout);
            }

            return new VectorDbLayoutField(field);
        }

        /// <summary>
        /// An existing fixed field is copied with its own length. Otherwise the first rule that
        /// applies sets the width: a nonzero query length, a positive database length, for an Excel
        /// decimal the larger of its measured width and its largest value's text length plus 2, 30
        /// for dates, a positive measured width, and finally the type default.
        /// </summary>
        public static FixedLayoutField CreateFixedLayoutField(IMetaElement field, bool considerHeader = true)
        {
            if (!IsDataTypeSupportedInFixedLengthFiles(field.DataType))
            {
                return null;
            }

            FixedLayoutField fixedLayoutField;

            if (field is FixedLayoutField fixedLayout)
            {
                fixedLayoutField = new FixedLayoutField(fixedLayout);
            }
            else
            {
                fixedLayoutField = new FixedLayoutField(field);

                switch (field)
                {
                    case QueryLayoutField queryLayout when queryLayout.Length != 0:
                        fixedLayoutField.Length = queryLayout.Length;
                        break;
                    case DbLayoutField dbField when dbField.Length > 0:
                        fixedLayoutField.Length = dbField.Length;
                        break;
                    case ExcelLayoutField excelField when field.DataType == DataType.Decimal:
                        // Example: a largest value of 1234.56 prints as "1234.56" with the
                        // invariant culture, 7 characters, giving 9; a measured width of 8 still
                        // gives 9.
                        fixedLayoutField.Length = Math.Max(excelField.MaxFieldLengthInLayoutBuilding, excelField.MaxNumericValueInLayoutBuilding.ToString(CultureInfo.InvariantCulture).Length + 2);    //adding buffer of 2: 1 for possible '-' and 1 for '.'
                        break;
                    default:
                    {
                        if (field.DataType == DataType.Date)
                        {
                            fixedLayoutField.Length = 30;
                        }
                        else
                        {
                            if (field is BaseField baseFieldWithLength &&
                                baseFieldWithLength.MaxFieldLengthInLayoutBuilding > 0)
                            {
                                fixedLayoutField.Length = baseFieldWithLength.MaxFieldLengthInLayoutBuilding;
                            }
                            else
                            {
                                fixedLayoutField.Length = GetDefaultLength(fixedLayoutField.DataType);
                            }
                        }

                        break;
                    }
                }
            }

            // With considerHeader, the width grows to fit a longer header. Example: header
            // "CustomerName" (12 characters) widens a 10-character field to 12.
            if (considerHeader && fixedLayoutField.Header?.Length > fixedLayoutField.Length)
            {
                fixedLayoutField.Length = fixedLayoutField.Header.Length;
            }

            fixedLayoutField.Alignment = SetAlignment(fixedLayoutField);
            // The primary key flag is cleared for every fixed field, including copied ones.
            fixedLayoutField.IsPrimaryKey = false;

            return fixedLayoutField;
        }

        private static ExcelLayoutField CreateExcelField(BaseField field)
        {
            var baseField = new ExcelLayoutField(field)
            {
                IsPrimaryKey = false // it should be false so that an excel source does not incorrectly set key fields of destination
            };

            // The measured maximum is carried over so later builders, such as the fixed-length
            // one, can size from it.
            SetMaxFieldLength(field, baseField);
            return baseField;
        }

        private static DelimitedLayoutField CreateDelimitedField(BaseField field)
        {
            var baseField = new DelimitedLayoutField(field)
            {
                IsPrimaryKey = false // it should be false so that a delimited source does not incorrectly set key fields of destination
            };

            SetMaxFieldLength(field, baseField);
            return baseField;
        }
        /// <summary>
        /// Same pattern as the delimited factory, building an Avro field with the key flag cleared
        /// and the measured length carried over.
        /// </summary>
        private static AvroLayoutField CreateAvroField(BaseField field)
        {
            var baseField = new AvroLayoutField(field)
            {
                IsPrimaryKey = false // it should be false so that a delimited source does not incorrectly set key fields of destination
            };
            SetMaxFieldLength(field, baseField);
            return baseField;
        }

        private static ParquetLayoutField CreateParquetField(BaseField field)
        {
            var baseField = new ParquetLayoutField(field)
            {
                IsPrimaryKey = false // it should be false so that a delimited source does not incorrectly set key fields of destination
            };

            SetMaxFieldLength(field, baseField);
            return baseField;
        }

        /// <summary>
        /// Copies name, type, and, where the source has them, its default value and composite type.
        /// Fields that are neither COBOL nor fixed-length leave StartColumn and Length unset.
        /// </summary>
        public static ReportLayoutField CreateReportMiningField(IMetaElement source, IMetaObject meta)
        {
            var field = new ReportLayoutField
            {
                Name = source.Name,
                DataType = source.DataType
            };

            if (source is IHasDefaultValue default_value)
                field.DefaultValue = default_value.DefaultValue;

            if (source is IMetaElementWithComposite composite)
                field.CompositeType = composite.CompositeType;

            if (source is CobolMetaElement)
            {
                // For a COBOL element the owning object must be a CobolMetaObject, and the field
                // is found again by name among its elements.
                var cMeta = (CobolMetaObject)meta;
                var metaWSS = cMeta.Elements[0];
                var relativeCobElem = (CobolMetaElement)cMeta.Elements[field.Name];
                // Example: a first element starting at 7 and this field starting at 12 give
                // StartColumn 5.
                field.StartColumn = relativeCobElem.StartPosition - metaWSS.StartPosition; // correct the start position to start from zero.
                field.Length = relativeCobElem.Length;

            }
            else if (source is FixedLayoutField fixedLayoutField)
            {
                field.StartColumn = fixedLayoutField.StartPosition;
                field.Length = fixedLayoutField.Length;
            }

            return field;
        }

        /// <summary>
        /// The aggregate function is carried over only from database fields; other sources leave
        /// the constructor's value.
        /// </summary>
        private static BaseField CreateAggregateMapperField(BaseField source)
        {
            var field = new AggregateMapperField(source);
            if (source is DbLayoutField dbField)
            {
                field.AggregateFunction = dbField.AggregateFunction;
            }

            return field;
        }
    }
}

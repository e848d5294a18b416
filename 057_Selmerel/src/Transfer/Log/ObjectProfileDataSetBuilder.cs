/*
 * Turns a tree of DisplayProfile statistics into one of two tabular forms. Build creates a DataSet
 * with a record table for each profile, holding its record counts and optional database-action
 * counts. Each record table also gets an element table of per-field statistics, and the tables are
 * linked by generated long keys and numbered DataRelations. ToAObject instead builds a nested
 * AObject whose type tree mirrors the profile tree, with an Elements collection member on each
 * level. Both forms share PopulateRecordData and FillElementRow, whose write order must match the
 * column lists from GetRecordColumns and GetElementProfileColumns.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Log;

public class ObjectProfileDataSetBuilder
 {
   /// <summary>
   /// Appended to a profile path to name its key column; for example, path Orders gives
   /// Orders.__Id__.
   /// </summary>
   public const string IdSuffix = "__Id__";
   private const string Elements = "Elements";

   /// <summary>
   /// Adds seven database-action columns to every record schema and row; the columns declared and
   /// the counts written must stay in step.
   /// </summary>
   private readonly bool IncludeDbStats;

   public ObjectProfileDataSetBuilder()
   { }

   public ObjectProfileDataSetBuilder(bool includeDbStats)
   {
     this.IncludeDbStats = includeDbStats;
   }

   /// <summary>
   /// The element type shared by every level of a ToAObject tree. It is built once per builder,
   /// using the statistics level of the first profile that asks for it.
   /// </summary>
   private AType FieldSchema;
   /// <summary>
   /// These counters are never reset, so keys and relation names keep rising across Build calls on
   /// the same builder.
   /// </summary>
   private long NextKey = 1, NextRelationId = 1;
   [XmlIgnore]
   public DataSet DataSet { get; private set; }

   /// <summary>
   /// Replaces the DataSet property on each call. A profile with no members and no elements yields
   /// a DataSet with no tables.
   /// </summary>
   public DataSet Build(DisplayProfile profile)
   {
     DataSet = new DataSet("Profile");

     if(profile.Members.Count == 0 && profile.Elements.Count == 0)
     {
       return DataSet;
     }

     // The root has no parent, so its table gets no reference column and the 0 passed here is
     // never written.
     AddRecordTable(profile, null, 0);

     return DataSet;
   }

   /// <summary>
   /// Columns are, in order, ObjectPath, total, errors and warnings, followed by the
   /// database-action counts when IncludeDbStats is set: 4 or 11 columns in all.
   /// </summary>
   private AColumn[] GetRecordColumns()
   {
     var type = new AType();

     type.AddColumn(Strings.ObjectPath,            typeof(string), null,   isKeyColumn : false);
     type.AddColumn(Strings.TotalRecords,          typeof(int),    null,   isKeyColumn : false);
     type.AddColumn(Strings.RecordsWithErrors,     typeof(int),    null,   isKeyColumn : false);
     type.AddColumn(Strings.RecordsWithWarnings1,   typeof(int),    null,   isKeyColumn : false);

     if(IncludeDbStats)
     {
       type.AddColumn("Inserted",                       typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Updated",                        typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Deleted",                        typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Skipped",                        typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Skipped Update Conditin Failed", typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Skipped Filter Failed",          typeof(int),    null,   isKeyColumn : false);
       type.AddColumn("Skipped Database Record Identical",          typeof(int),    null,   isKeyColumn : false);
     }
     return type.columns.ToArray();
   }

   /// <summary>
   /// Yields one row for the root profile; child profiles become member rows nested under it rather
   /// than separate top-level rows.
   /// </summary>
   public AObject ToAObject(DisplayProfile profile)
   {
     var obj = new AObject(profile.Name);
     var type = CreateProfileType(profile, obj);

     obj.rows.Add(ToADataRow(profile, type, obj));

     return obj;
   }

   /// <summary>
   /// Recurses depth first. Each profile adds its own type to obj.Types before its children's
   /// types, and each child becomes a non-collection member named after the child and typed by the
   /// child's own type.
   /// </summary>
   private AType CreateProfileType(DisplayProfile profile, AObject obj)
   {
     var type = new AType
     {
       name = profile.Path
     };

     obj.Types.Add(type);

     type.columns.AddRange(GetRecordColumns());

     // element stats
     var element_type = GetOrCreateFieldType(profile, obj);

     // Every level points its Elements member at the same cached element type.
     type.members.Add(new AMember
     {
       name         = Elements,
       typeName     = element_type.name,
       aType        = element_type,
       isCollection = true
     });

     // children stats

     foreach(var child in profile.Members)
     {
       var child_type = new AMember
       {
         name         = child.Name,
         aType        = CreateProfileType(child, obj),
         isCollection = false
       };

       child_type.typeName = child_type.aType.name;

       type.members.Add(child_type);
     }

     return type;
   }

   /// <summary>
   /// Only the first call adds the type to obj.Types, so the element type is listed once no matter
   /// how many levels use it.
   /// </summary>
   private AType GetOrCreateFieldType(DisplayProfile profile, AObject obj)
   {
     if(FieldSchema != null)
     {
       return FieldSchema;
     }

     var type = new AType(Elements);

     type.columns.AddRange(GetElementProfileColumns(profile.FieldLevelStatisticsType));

     obj.Types.Add(type);

     return FieldSchema = type;
   }

   /// <summary>
   /// Builds a row for one profile and its whole subtree. memberName is null only for the root,
   /// which becomes a plain row; children are created as member rows under their names.
   /// </summary>
   private ADataRow ToADataRow(DisplayProfile profile, AType type, AObject obj, string memberName = null)
   {
     // Sized to the record columns, and filled from index 0 because this form has no key columns.
     var row = new object[type.columns.Count];

     PopulateRecordData(profile, row);

     var result = memberName == null
                           ? type.CreateRow(row)
                           : type.CreateMemberRow(memberName, row);

     result.members.AddRange(BuildElementRows(profile, type.members[Elements].aType));

     foreach(var child in profile.Members)
     {
       // Relies on CreateProfileType having added a member under each child's Name, so this lookup
       // matches the type tree.
       var child_type = type.members[child.Name];

       result.members.Add(ToADataRow(child, child_type.aType, obj, child.Name));
     }

     return result;
   }

   /// <summary>
   /// Adds this profile's table, then its element table, then its children's tables, so keys follow
   /// depth-first order: the root gets 1, its first child 2, and that child's first child 3.
   /// </summary>
   private DataTable AddRecordTable(DisplayProfile profile, DisplayProfile parent, long parentKeyValue)
   {
     var result = BuildRecordTableSchema(profile, parent);

     var key = NextKey++;
     var row = new object[result.Columns.Count];

     var index = 0;

     // The row layout is the key, then the parent's key when there is a parent, then the record
     // counts, matching BuildRecordTableSchema.
     row[index++] = key;

     if(parent != null)
     {
       row[index++] = parentKeyValue;
     }

     PopulateRecordData(profile, row, index);

     result.Rows.Add(row);

     // Must come before BuildColumnTable and BuildDescendents, which find this table again by its
     // path name.
     DataSet.Tables.Add(result);

     BuildColumnTable(profile, key);

     BuildDescendents(profile, key);

     return result;
   }

   /// <summary>
   /// Tables are named by profile path, so two profiles with the same path would clash when added
   /// to the DataSet.
   /// </summary>
   private DataTable BuildRecordTableSchema(DisplayProfile profile, DisplayProfile parent)
   {
     var table = new DataTable(profile.Path);

     // KEY
     var keycolumn = new KeyColumn(KeyFieldName(profile), typeof(long));

     table.Columns.Add(keycolumn);
     table.PrimaryKey = new[] { keycolumn };

     if(parent != null)
     {
       // The reference column reuses the parent's key column name, so parent and child tables
       // share a column name for the relation.
       var referenceColumn = new KeyColumn(KeyFieldName(parent), typeof(long));

       table.Columns.Add(referenceColumn);
     }

     // DATA

     var profile_columns = GetRecordColumns();

     foreach(var column in profile_columns)
     {
       // Each column's stored type is parsed as a DataType, falling back to String when it doesn't
       // parse.
       var type = EnumProcessor.ParseOrDefault<DataType>(column.dataType, DataType.String);

       table.Columns.Add(column.Name, type.GetSystemType());
     }

     return table;
   }

   private void PopulateRecordData(DisplayProfile profile, object[] row, int colIndex = 0)
   {
     row[colIndex++] = profile.Path;
     row[colIndex++] = profile.TotalRecords;
     row[colIndex++] = profile.ErrorRecords;
     row[colIndex++] = profile.WarningRecords;
     if (IncludeDbStats)
     {
       row[colIndex++] = profile.InsertedCount;
       row[colIndex++] = profile.UpdatedCount;
       row[colIndex++] = profile.DeletedCount;
       row[colIndex++] = profile.SkippedCount;
       row[colIndex++] = profile.SkippedUpdateConditionFailedCount;
       row[colIndex++] = profile.SkippedFilterFailed;
       row[colIndex++] = profile.SkippedDbRecordIdenticalCount;
     }
   }

   private void BuildDescendents(DisplayProfile profile, long parentKey)
   {
     if(profile.Members.Count == 0)
     {
       return;
     }

     foreach(var member in profile.Members)
     {
       BuildDescendent(member, profile, parentKey);
     }
   }

   /// <summary>
   /// Links the parent and child record tables through the parent's key column name, which exists
   /// in both: as the primary key in the parent and as the reference column in the child. No
   /// constraints are created, so the link is not enforced.
   /// </summary>
   private void BuildDescendent(DisplayProfile member, DisplayProfile parent, long parentKey)
   {
     var parentdt = DataSet.Tables[parent.Path];
     var childdt  = AddRecordTable(member, parent, parentKey);

     var parentColumn = KeyFieldName(parent);
     var childColumn  = KeyFieldName(parent);

     // Relation names are the running counter, such as "1" and "2", which are unique within one
     // builder.
     var relation = new DataRelation((NextRelationId++).ToString(), parentdt.Columns[parentColumn], childdt.Columns[childColumn], createConstraints : false);

     DataSet.Relations.Add(relation);
   }

   /// <summary>
   /// The element table is named by the path plus " Elements". It is related to the record table
   /// through this profile's key column, which every element row repeats.
   /// </summary>
   private void BuildColumnTable(DisplayProfile profile, long ownerKey)
   {
     var table = new DataTable(profile.Path + " Elements");

     AddElementColumns(table, profile);

     DataSet.Tables.Add(table);

     // Relationship
     var parentTable = DataSet.Tables[profile.Path];
     var keycolumn = KeyFieldName(profile);

     var relation = new DataRelation((NextRelationId++).ToString(), parentTable.Columns[keycolumn], table.Columns[keycolumn], createConstraints : false);

     DataSet.Relations.Add(relation);

     // Elements

     FillElementTable(table, profile, ownerKey);
   }

   /// <summary>
   /// Each row starts with the owner's key, followed by the field values from FillElementRow. Every
   /// element must be a FieldStats, or the cast in the loop throws.
   /// </summary>
   private void FillElementTable(DataTable table, DisplayProfile profile, long key)
   {
     foreach(FieldStats field in profile.Elements)
     {
       var row = new object[table.Columns.Count];
       var index = 0;

       row[index++] = key;

       FillElementRow(row, field, index);

       table.Rows.Add(row);
     }
   }

   /// <summary>
   /// Gives 11 basic columns for NoStatistics and 28 otherwise. Counts are int, percentages are
   /// preformatted strings, and sum, standard deviation and variance are double.
   /// </summary>
   private AColumn[] GetElementProfileColumns(FieldLevelStatisticsType statisticsType)
   {
     var type = new AType();

     // These two columns hold the field name and the type name, as FillElementRow writes them.
     type.AddColumn(Controls.DataQualityProfile_dataGridViewTextBoxColumn6_HeaderText, typeof(string), null, isKeyColumn : false);
     type.AddColumn(Controls.ObjectGridControl_Column3_HeaderText, typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.NullCount,                  typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Null1,                   typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.ErrorCount,                 typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Error1,                  typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.WarningCount,               typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Warning1,                typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.MinimumValue,               typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.MaximumValue,               typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.Sum,                        typeof(double), null, isKeyColumn : false);

     if(statisticsType == FieldLevelStatisticsType.NoStatistics)
     {
       return type.columns.ToArray();
     }

     type.AddColumn(Strings.MaxDistinctCountExceeded, typeof(bool),   null, isKeyColumn : false);

     type.AddColumn(Strings.DistinctCount,              typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Distinct,                typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.DuplicatesCount,            typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Duplicates,              typeof(string), null, isKeyColumn : false);

     type.AddColumn(Strings.ZeroCount,                  typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Zero,                    typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.Mean,                    typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.Median,                  typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.Mode,                    typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.StandardDeviation,          typeof(double), null, isKeyColumn : false);
     type.AddColumn(Strings.Variance,                   typeof(double), null, isKeyColumn : false);

     type.AddColumn(Strings.BlankCount,                 typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.Blank,                   typeof(string), null, isKeyColumn : false);
     type.AddColumn(Strings.MinLength,                  typeof(int),    null, isKeyColumn : false);
     type.AddColumn(Strings.MaxLength,                  typeof(int),    null, isKeyColumn : false);

     type.AddColumn(Strings.DbSyncUpdates,              typeof(int),    null, isKeyColumn : false);

     return type.columns.ToArray();
   }

   /// <summary>
   /// With NoStatistics the table gets no columns at all, not even the key.
   /// </summary>
   private void AddElementColumns(DataTable table, DisplayProfile profile)
   {
     if(profile.FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
     {
       return;
     }

     // key
     var keycolumn = new KeyColumn(KeyFieldName(profile), typeof(long));

     table.Columns.Add(keycolumn);

     var columns = GetElementProfileColumns(profile.FieldLevelStatisticsType);

     foreach(var column in columns)
     {
       // Here an unparsed type falls back to Integer, unlike the String fallback used for record
       // tables.
       var type = EnumProcessor.ParseOrDefault<DataType>(column.dataType, DataType.Integer);
       var name = column.Name;

       table.Columns.Add(name, type.GetSystemType());
     }
   }

   private static string KeyFieldName(DisplayProfile profile) => $"{profile.Path}.{IdSuffix}";

   /// <summary>
   /// The write order must match GetElementProfileColumns exactly. index is 1 in the DataSet form,
   /// to skip the owner key, and 0 in the AObject form.
   /// </summary>
   private void FillElementRow(object[] row, FieldStats stats, int index = 0)
   {
     row[index++] = stats.FieldName;
     row[index++] = stats.Type.Name;

     row[index++] = stats.NullValueCount;
     // P2 formats a fraction as a percentage with two decimals in the current culture, so 0.1234
     // shows as roughly 12.34 %.
     row[index++] = stats.NullValuePercentage.ToString("P2");
     row[index++] = stats.ErrorCount;
     row[index++] = stats.ErrorPercentage.ToString("P2");
     row[index++] = stats.WarningCount;
     row[index++] = stats.WarningPercentage.ToString("P2");

     row[index++] = stats.MinValue;
     row[index++] = stats.MaxValue;

     // A sum is written only for long, int and double fields. For any other type the slot stays
     // null, but the index still advances so later values stay aligned.
     if(stats.Type == typeof(long) || stats.Type == typeof(int) || stats.Type == typeof(double))
     {
       row[index++] = stats.Sum;
     }
     else
     {
       ++index;
     }

     // Stops after the 11 basic values when this field was gathered with NoStatistics, leaving any
     // extended columns null.
     if(stats.FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
     {
       return;
     }

     row[index++] = stats.ExceededMaxDistinctCount;

     row[index++] = stats.DistinctCount;
     row[index++] = stats.DistinctPercentage.ToString("P2");
     row[index++] = stats.DuplicateCount;
     row[index++] = stats.DuplicatePercentage.ToString("P2");

     row[index++] = stats.ZeroValueCount;
     row[index++] = stats.ZeroValuePercentage.ToString("P2");
     row[index++] = stats.Mean;
     row[index++] = stats.Median;
     row[index++] = stats.Mode;
     row[index++] = stats.StandardDeviation;
     row[index++] = stats.Variance;

     row[index++] = stats.BlankCount;
     row[index++] = stats.BlankPercentage.ToString("P2");
     row[index++] = stats.MinLength;
     row[index++] = stats.MaxLength;

     row[index++] = stats.ValueUpdatedInDbCount;
   }

   /// <summary>
   /// Rows are produced lazily as the caller enumerates, and ToADataRow consumes them at once
   /// through AddRange.
   /// </summary>
   private IEnumerable<ADataRow> BuildElementRows(DisplayProfile profile, AType type)
   {
     foreach(FieldStats field in profile.Elements)
     {
       var row = new object[type.columns.Count];

       FillElementRow(row, field);

       yield return type.CreateRow(row);
     }
   }
 }

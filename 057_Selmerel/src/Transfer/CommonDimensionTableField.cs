/*
 * Describes the control columns that can be added to dimension tables, such as a record checksum,
 * effective and expiration dates, audit timestamps, an active flag and a process task id, and
 * builds a fixed catalogue of them for a user interface. GetFieldListForUi passes each field kind
 * through AddItem. AddItem takes the name, the column name and the description from the field-kind
 * enum value, so renaming an enum member renames the column as well. CommonDimensionTableFieldList
 * holds such fields as a named list.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    /// <summary>
    /// One configurable control column. IncludeIn starts from the defaultInclude given to AddItem
    /// and RestrictTo holds the restrictTo value; in the built-in catalogue the two are equal for
    /// every entry.
    /// </summary>
    public class CommonDimensionTableField : NamedBase
    {
        /// <summary>
        /// AddItem never sets Enabled, so every field from GetFieldListForUi starts out false.
        /// </summary>
        public bool Enabled { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Starts equal to Name, since both are the enum member's text.
        /// </summary>
        public string ColumnName { get; set; }

        public DataType DataType { get; set; }

        public DwFieldType ScdFieldType { get; set; }

        public CommonDimensionFieldInclusion IncludeIn { get; set; }
        public CommonDimensionFieldInclusion RestrictTo { get; set; }

        /// <summary>
        /// Built anew on every get, so each caller receives fresh instances and can edit them
        /// without affecting later reads. The order of the ten entries follows the order of the
        /// AddItem calls below.
        /// </summary>
        public static CommonDimensionTableField[] GetFieldListForUi
        {
            get
            {
                var result = new List<CommonDimensionTableField>();

                AddItem(result, DataType.String, DwFieldType.RecordChecksum,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                AddItem(result, DataType.Date, DwFieldType.EffectiveDate,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                AddItem(result, DataType.Date, DwFieldType.ExpirationDate,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                AddItem(result, DataType.Date, DwFieldType.VersionEffectiveDate,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                // Only the two audit timestamps target all tables, and SourceChangeDatetime alone
                // targets tables with SCD1 fields; every other entry targets tables with SCD2
                // fields.
                AddItem(result, DataType.Date, DwFieldType.LastCheckDatetime,
                    defaultInclude: CommonDimensionFieldInclusion.AllTables, restrictTo: CommonDimensionFieldInclusion.AllTables);

                AddItem(result, DataType.Date, DwFieldType.LastUpdatedDatetime,
                    defaultInclude: CommonDimensionFieldInclusion.AllTables, restrictTo: CommonDimensionFieldInclusion.AllTables);

                AddItem(result, DataType.Date, DwFieldType.SourceChangeDatetime,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd1Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd1Fields);

                AddItem(result, DataType.Date, DwFieldType.SourceSavedDatetime,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                AddItem(result, DataType.String, DwFieldType.WhetherActive,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                AddItem(result, DataType.String, DwFieldType.ProcessTaskId,
                    defaultInclude: CommonDimensionFieldInclusion.TablesWithScd2Fields, restrictTo: CommonDimensionFieldInclusion.TablesWithScd2Fields);

                return result.ToArray();
            }
        }

        /// <summary>
        /// The description comes from GetDescription on the enum value, and the name and column
        /// name come from its ToString text.
        /// </summary>
        private static void AddItem(List<CommonDimensionTableField> list, DataType dataType, DwFieldType scdType, CommonDimensionFieldInclusion defaultInclude, CommonDimensionFieldInclusion restrictTo)
        {
            var item = new CommonDimensionTableField
            {
                ScdFieldType = scdType,
                Name = scdType.ToString(),
                ColumnName = scdType.ToString(),
                DataType = dataType,
                IncludeIn = defaultInclude,
                RestrictTo = restrictTo,
                Description = scdType.GetDescription()
            };

            list.Add(item);
        }

    }

    public class CommonDimensionTableFieldList : NamedObjectList<CommonDimensionTableField>
    {
    }
}

/*
 * Returns ordered lists of field property types for dimension and data-model entity columns. The
 * DatabaseInfo overloads choose between a list without and a list with RelatedScdFieldName. The
 * foreign-key variant also places ForeignKey after PrimaryKey, and both append Description last.
 * The entity-type overload starts from a fixed list and inserts one role property for DvHub,
 * DvLink, DvSatellite and EffectivitySatellite entities.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    public static class DimensionFieldsEditorHelper
    {
        public static FieldPropertyTypes[] GetDimensionFieldPropertyTypesForEditor(Selmerel.Core.DatabaseInfo DbInfo, bool includeSCD3_6Columns = false)
        {
            // Without SCD3/6 columns the result has 14 entries. With them, RelatedScdFieldName
            // follows ScdFieldType and the result has 15.
            var fieldsToBeEvaluated = !includeSCD3_6Columns
                ? new List<FieldPropertyTypes>(new[]
                {
                    FieldPropertyTypes.Name
                    , FieldPropertyTypes.ColumnName
                    , FieldPropertyTypes.DataType
                    , FieldPropertyTypes.DbType
                    , FieldPropertyTypes.ScdFieldType
                    , FieldPropertyTypes.Length
                    , FieldPropertyTypes.Scale
                    , FieldPropertyTypes.AllowsNull
                    , FieldPropertyTypes.PrimaryKey
                    , FieldPropertyTypes.SystemGenerated
                    , FieldPropertyTypes.DefaultValue
                    , FieldPropertyTypes.ActiveValue
                    , FieldPropertyTypes.InactiveValue

                })
                : new List<FieldPropertyTypes>(new[]
                {
                    FieldPropertyTypes.Name
                    , FieldPropertyTypes.ColumnName
                    , FieldPropertyTypes.DataType
                    , FieldPropertyTypes.DbType
                    , FieldPropertyTypes.ScdFieldType
                    , FieldPropertyTypes.RelatedScdFieldName
                    , FieldPropertyTypes.Length
                    , FieldPropertyTypes.Scale
                    , FieldPropertyTypes.AllowsNull
                    , FieldPropertyTypes.PrimaryKey
                    , FieldPropertyTypes.SystemGenerated
                    , FieldPropertyTypes.DefaultValue
                    , FieldPropertyTypes.ActiveValue
                    , FieldPropertyTypes.InactiveValue

                });

            // Description is added after the branch, so both variants end with it.
            fieldsToBeEvaluated.Add(FieldPropertyTypes.Description);
            return fieldsToBeEvaluated.ToArray();
        }

        public static FieldPropertyTypes[] GetDimensionFieldPropertyTypesForEditorWithForeignKey(Selmerel.Core.DatabaseInfo DbInfo, bool includeSCD3_6Columns = false)
        {

            // The condition reads the other way from the method above but gives the same split.
            // With SCD3/6 columns the result has 16 entries including RelatedScdFieldName, and
            // without them 15. ForeignKey sits right after PrimaryKey in both.
            var fieldsToBeEvaluated = includeSCD3_6Columns ? new List<FieldPropertyTypes>(new[]{
                FieldPropertyTypes.Name
                , FieldPropertyTypes.ColumnName
                , FieldPropertyTypes.DataType
                , FieldPropertyTypes.DbType
                , FieldPropertyTypes.ScdFieldType
                , FieldPropertyTypes.RelatedScdFieldName
                , FieldPropertyTypes.Length
                , FieldPropertyTypes.Scale
                , FieldPropertyTypes.AllowsNull
                , FieldPropertyTypes.PrimaryKey
                , FieldPropertyTypes.ForeignKey
                , FieldPropertyTypes.SystemGenerated
                , FieldPropertyTypes.DefaultValue
                , FieldPropertyTypes.ActiveValue
                , FieldPropertyTypes.InactiveValue
                
            })
            : new List<FieldPropertyTypes>(new[]{
                FieldPropertyTypes.Name
                , FieldPropertyTypes.ColumnName
                , FieldPropertyTypes.DataType
                , FieldPropertyTypes.DbType
                , FieldPropertyTypes.ScdFieldType
                , FieldPropertyTypes.Length
                , FieldPropertyTypes.Scale
                , FieldPropertyTypes.AllowsNull
                , FieldPropertyTypes.PrimaryKey
                , FieldPropertyTypes.ForeignKey
                , FieldPropertyTypes.SystemGenerated
                , FieldPropertyTypes.DefaultValue
                , FieldPropertyTypes.ActiveValue
                , FieldPropertyTypes.InactiveValue
        });

            fieldsToBeEvaluated.Add(FieldPropertyTypes.Description);
            return fieldsToBeEvaluated.ToArray();
        }

        public static FieldPropertyTypes[] GetDimensionFieldPropertyTypesForEditor(Selmerel.Core.DataModelEntityType entityType)
        {
            // Entity types outside the four listed map to None, which leaves the list unchanged.
            var lastProperty = entityType switch
            {
                Selmerel.Core.DataModelEntityType.DvHub => FieldPropertyTypes.HubFieldType,
                Selmerel.Core.DataModelEntityType.DvLink => FieldPropertyTypes.LinkFieldType,
                Selmerel.Core.DataModelEntityType.DvSatellite => FieldPropertyTypes.SatelliteFieldType,
                Selmerel.Core.DataModelEntityType.EffectivitySatellite => FieldPropertyTypes.EffectivitySatelliteFieldType,
                _ => FieldPropertyTypes.None,
            };

            // Unlike the SCD lists, this one has no ScdFieldType, ActiveValue or InactiveValue,
            // and it already ends with Description, 12 entries in all.
            var fieldsToBeEvaluated = new List<FieldPropertyTypes>(new[]{
                FieldPropertyTypes.Name
                , FieldPropertyTypes.ColumnName
                , FieldPropertyTypes.DataType
                , FieldPropertyTypes.DbType
                , FieldPropertyTypes.Length
                , FieldPropertyTypes.Scale
                , FieldPropertyTypes.AllowsNull
                , FieldPropertyTypes.PrimaryKey
                , FieldPropertyTypes.ForeignKey
                , FieldPropertyTypes.SystemGenerated
                , FieldPropertyTypes.DefaultValue
                , FieldPropertyTypes.Description
            });

            // Index 4 puts the role property right after DbType and before Length. For a DvHub
            // entity the result starts Name, ColumnName, DataType, DbType, HubFieldType, Length
            // and has 13 entries.
            if (lastProperty != FieldPropertyTypes.None)
                fieldsToBeEvaluated.Insert(4, lastProperty);

            return fieldsToBeEvaluated.ToArray();
    }
}
}

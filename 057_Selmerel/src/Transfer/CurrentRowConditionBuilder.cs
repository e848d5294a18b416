/*
 * Adds a current-row restriction for a slowly changing dimension to an existing SQL WHERE clause.
 * The builder wraps a DimensionObject made from the item's layout. Build must run before
 * AddCurrentRowCondition so that both this class and the DimensionObject write into the same
 * SqlWhere. Depending on how the layout identifies the current row, the condition is either a
 * correlated subquery added by the DimensionObject or an active-flag equality that is ANDed here.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This class is responsible for building the current row pushdown condition for a dimension
    /// </summary>
    internal class CurrentRowConditionBuilder
    {
        public CurrentRowConditionBuilder(IHasDbLayout itemData, string mainAlias, string tempAlias, SqlExpression referenceDate = null)
        {
            ItemData = itemData;
            Dimension = new DimensionObject(itemData, mainAlias, tempAlias, referenceDate);
        }

        private readonly DimensionObject Dimension;
        private readonly IHasDbLayout ItemData;

        private SqlWhere Where;
        private DatabaseInfo DbInfo => ItemData.DbInfo;

        public void Build(SqlQuery query)
        {
            Build(query.Where);
        }

        public void Build(SqlWhere where)
        {
            // Both references must point to the same clause, because the date and version
            // conditions are written by the DimensionObject while the flag condition is written by
            // this class.
            Where = where;
            Dimension.Where = where;
            AddCurrentRowCondition();
        }

        /// <summary>
        /// Builds an inner join to the given table. The database name is set only for non-temporary
        /// tables. Database and schema fall back to the item's DbInfo when the table leaves them
        /// null, and the alias falls back to the name.
        /// </summary>
        protected SqlJoinSimple CreateJoin(string name, TableInfo tableInfo, string alias, bool isTemp)
        {
            return new SqlJoinSimple
            {
                JoinTable = new SqlTable
                {
                    Database = !isTemp ? tableInfo.Database ?? DbInfo.Database : null,
                    Schema = tableInfo.Schema ?? DbInfo.Schema,
                    Name = tableInfo.Name,
                    Alias = alias ?? name,
                },
                JoinType = SqlJoinType.Inner,
            };
        }

        public void AddCurrentRowCondition()
        {
            SqlExpression cond = null;

            // Date and version identification add their own subquery condition to the shared Where
            // and leave cond null; None adds nothing.
            switch (Dimension.DbLayout.CurrentRowIdentificationType)
            {
                case DimLookupCurrentRowIdentification.EffectiveDate:
                    Dimension.AddEffectiveDateMaxQuery();

                    break;

                case DimLookupCurrentRowIdentification.ExpirationDate:
                case DimLookupCurrentRowIdentification.EffectiveExpiryDateRange:
                    Dimension.AddExpirationDateMinQuery();

                    break;

                case DimLookupCurrentRowIdentification.VersionNumber:
                    Dimension.AddVersionMaxQuery();

                    break;

                case DimLookupCurrentRowIdentification.ActiveRowFlag:
                    // select * from table where active=true

                    cond = Dimension.GetActivetRowFlagCondition();
                    break;

                case DimLookupCurrentRowIdentification.None:
                    break;
            }

            // cond stays null when the layout has no active-flag field or that field's active
            // value is null, so no condition is added in that case.
            if (cond != null)
                Where.AddExpression(cond, SqlBinaryOperatorType.And);
        }
    }
}

/*
 * Describes a dimension table for building SQL. From the layout it picks the business keys and the
 * surrogate-key, version, effective-date and expiration-date fields, and it builds current-row
 * conditions from them. Where must be set before any Add method is called, since those methods
 * append to it directly. The Add methods produce a correlated subquery that compares a column with
 * its aggregate over rows with matching business keys. GetActivetRowFlagCondition instead returns
 * a flag comparison for the caller to add.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DimensionObject
    {
        /// <summary>
        /// Alias of the table inside the subquery, so that its columns can be told apart from those
        /// of the outer MainAlias row.
        /// </summary>
        private const string MaxAlias = "MM";

        private const string MAX = "MAX";
        private DbLayout _dbLayout;

        internal SqlWhere Where;

        public DimensionObject(IHasDbLayout itemData, string mainAlias, string tempAlias, SqlExpression referenceDate = null)
        {
            DbLayout = itemData.DbLayout;
            MainAlias = mainAlias;
            TempAlias = tempAlias;
            Name = itemData.Name;
            TableInfo = itemData.TableInfo;
        }

        private IEnumerable<DbLayoutField> Fields => DbLayout.DbFields;

        public DbLayout DbLayout
        {
            get { return _dbLayout; }
            // Setting the layout recomputes every derived field. Each single field is the first
            // one with its ScdFieldType, or null if there is none. BusinessKeys stays a deferred
            // query and is filtered again each time it is enumerated.
            set
            {
                _dbLayout = value;

                BusinessKeys = Fields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey);
                Version = Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.VersionNumber);
                SurrogateKey = Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.SurrogateKey);
                EffectiveDate = Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.EffectiveDate);
                ExpirationDate =
                    Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.ExpirationDate);
            }
        }

        public string Name { get; }
        public string MainAlias { get; }
        public string TempAlias { get; }

        public IEnumerable<DbLayoutField> BusinessKeys { get; private set; }

        public DbLayoutField Version { get; set; }

        public DbLayoutField EffectiveDate { get; set; }

        public DbLayoutField ExpirationDate { get; set; }

        public DbLayoutField SurrogateKey { get; set; }

        public TableInfo TableInfo { get; }

        public SqlExpression GetActivetRowFlagCondition()
        {
            var activeRowFlagField = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.WhetherActive);
            // Returns null, which adds no condition, when the layout has no WhetherActive field or
            // that field has no active value.
            if (activeRowFlagField?.ActiveValue == null)
                return null;

            return new SqlBinaryOperator
            {
                Left = new SqlColumn
                {
                    Name = activeRowFlagField.ColumnName,
                    TableAlias = MainAlias,
                },
                Right = new SqlConstant(activeRowFlagField.ActiveValue, activeRowFlagField.DataType),
                Operator = SqlBinaryOperatorType.Equal,
            };
        }

        public void AddEffectiveDateMaxQuery()
        {
            AddMinMaxQuery(EffectiveDate, MAX);
        }

        public void AddExpirationDateMinQuery()
        {
            AddMinMaxQuery(ExpirationDate, MAX);
        }

        public void AddVersionMaxQuery()
        {
            AddMinMaxQuery(Version, MAX);
        }

        /// <summary>
        /// Appends main.field = (SELECT functionName(field) FROM table MM WHERE main.key = MM.key
        /// ...) to Where, with one equality for each business key. For business keys CustomerId and
        /// Region the subquery gets two equalities, so each row is compared with the aggregate over
        /// its own key group. With no business keys the aggregate covers the whole table. The given
        /// field must be present in the layout, because its column name is read.
        /// </summary>
        private void AddMinMaxQuery(DbLayoutField field, string functionName)
        {
            var innerQuery = new SqlQuery(TableInfo, MainAlias) {Topn = new SqlTopn(1)};
            innerQuery.Select.AddColumn(SurrogateKey.ColumnName, MainAlias);

            var outQuery = new SqlQuery(TableInfo, MaxAlias);
            outQuery.Select.AddColumn(new SqlFunction(functionName, new SqlColumn(field.ColumnName)));

            foreach (var businessKey in BusinessKeys)
            {
                outQuery.Where.AddBinaryExpression(
                    new SqlColumn(businessKey.ColumnName, MainAlias),
                    new SqlColumn(businessKey.ColumnName, MaxAlias),
                    SqlBinaryOperatorType.Equal);
            }

            Where.AddBinaryExpression(
                new SqlColumn(field.ColumnName, MainAlias),
                new SqlParantheses(outQuery),
                SqlBinaryOperatorType.Equal);
        }
    }
}

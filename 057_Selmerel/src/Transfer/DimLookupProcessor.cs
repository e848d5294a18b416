/*
 * Runs the dimension lookup against the database for each record. The SELECT from
 * DataflowItemDataDimLookup is completed with a parameterized WHERE clause, condition values are
 * read from the record by name, and the returned surrogate keys are written back into the record.
 * The WHERE clause matches business keys with numbered parameter markers, then adds either a
 * fact-date range test or an active-flag test, depending on the step's current-row identification
 * mode. Marker numbers follow the ConditionParameters order, so the field order of the step's
 * InputFields and the marker order here must stay in step.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DimLookupProcessor : SqlStatementProcessor
    {
        private readonly DataflowItemDataDimLookup DimLookup;

        public DimLookupProcessor(DataflowRuntimeContext context, DataflowItemDataDimLookup transformation) : base(
            context, transformation)
        {
            DimLookup = transformation;
            // Rebuilds the step's statement so that SqlStatement reflects the current layout
            // before it is copied.
            DimLookup.BuildSqlStatement();
            SqlStatement = transformation.SqlStatement;
        }

        /// <summary>
        /// The cache load SQL is regenerated on every read.
        /// </summary>
        protected override string CacheFillStatement => DimLookup.BuildCacheLoadStatement();

        internal override IDbCommand InitCommand()
        {
            var command = Provider.CreateCommand();
            
            var sqlWhere = BuildWhere();
            var sqlStatement = SqlStatement;
            
            // Appends the clause with AND when the statement already contains WHERE surrounded by
            // whitespace; otherwise it starts a new WHERE clause.
            sqlStatement += Regex.IsMatch(sqlStatement, @"\sWHERE\s", RegexOptions.IgnoreCase)
                               ? "\nAND " + sqlWhere
                               : "\nWHERE " + sqlWhere;
            
            command.CommandText = sqlStatement;

            // Parameter i is bound to ConditionParameters[i], matching marker i in BuildWhere.
            // Example: with BK1, BK2 and $FactDate, markers 0 and 1 take the keys and marker 2
            // takes the fact date.
            for (var i = 0; i < Transformation.ConditionParameters.Length; i++)
            {
                var layoutField = (DbLayoutField)Transformation.ConditionParameters[i];
                AddParameter(command, layoutField, i);
            }

            return command;
        }

        protected override void SetDbValues(RecordObject record, object[] values)
        {
            // set the db columns
            for (var i = 0; i < Transformation.LookupFields.Length; i++)
            {
                var f = Transformation.LookupFields[i];
                var elemIndex = record.Meta.GetElementIndex(f.Name);
                record.SetValue(elemIndex, values[i]);
            }
        }

        protected override object[] GetInputValues(IDataObject obj)
        {
            var values = new object[Transformation.InputFields.Length];

            for (var i = 0; i < Transformation.InputFields.Length; i++)
            {
                // A null input field leaves a null value at that position instead of throwing.
                if (Transformation.InputFields[i] != null)
                {
                    values[i] = obj.GetValue(Transformation.InputFields[i].Name);
                }
            }

            return values;
        }

        protected override object[] GetConditionParameters(IDataObject obj)
        {
            var values = new object[Transformation.ConditionParameters.Length];

            for (var i = 0; i < Transformation.ConditionParameters.Length; i++)
            {
                // Values come out in marker order, so position i feeds parameter i.
                if (Transformation.ConditionParameters[i] != null)
                {
                    values[i] = obj.GetValue(Transformation.ConditionParameters[i].Name);
                }
            }

            return values;
        }

        protected override string BuildWhere()
        {
            // build parameterized SQL where clause
            var seed = 0;
            var layout = (DbLayout)Transformation.Layout;
            var where = new Selmerel.Core.SqlWhere();
            var tableAlias = Transformation.Name;

            // if the layout has a BK, use it.
            if (layout.HasBusinessKey)
            {
                foreach (var field in layout.DbFields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey))
                {
                    where.AddBinaryExpression(new Selmerel.Core.SqlColumn(field.ColumnName, tableAlias),
                        new Selmerel.Core.SqlSnippetExpression(Provider.GetParameterMarker((seed++).ToString())),
                        Selmerel.Core.SqlBinaryOperatorType.Equal);
                }
            }

            var identificationType = DimLookup.CurrentRowIdentificationType;
            switch (identificationType)
            {
                case DimLookupCurrentRowIdentification.EffectiveExpiryDateRange:
                {
                    // The first effective or expiry column must be on or before the fact date.
                    var scdEffectiveDateField = layout.DbFields.FirstOrDefault(item =>
                        item.ScdFieldType == ScdFieldType.EffectiveDate ||
                        item.ScdFieldType == ScdFieldType.ExpirationDate);

                    // add effective date condition if ExpiryDate information is available
                    if (scdEffectiveDateField != null)
                    {
                        where.AddBinaryExpression(new Selmerel.Core.SqlColumn(scdEffectiveDateField.ColumnName, tableAlias),
                            new Selmerel.Core.SqlSnippetExpression(Provider.GetParameterMarker(seed.ToString())),
                            Selmerel.Core.SqlBinaryOperatorType.LessThanOrEqual);
                    }

                    // try to get the Generated Effective Expiry Date (which has the "unknown" logic built in)
                    var scdDateField = layout.DbFields.FirstOrDefault(item =>
                        item.ScdFieldType == ScdFieldType.EffectiveDateWithDefault);

                    // The effective-with-default column must be after the fact date or null.
                    // Parentheses keep the OR from escaping the surrounding AND, so a row with a
                    // null value here matches any fact date on or after its effective date.
                    if (scdDateField != null)
                    {
                        var expr1 = new Selmerel.Core.SqlBinaryOperator(new Selmerel.Core.SqlColumn(scdDateField.ColumnName, tableAlias),
                            new Selmerel.Core.SqlSnippetExpression(Provider.GetParameterMarker(seed.ToString())),
                            Selmerel.Core.SqlBinaryOperatorType.GreaterThan);

                        var expr2 = new Selmerel.Core.SqlBinaryOperator(new Selmerel.Core.SqlColumn(scdDateField.ColumnName, tableAlias), new Selmerel.Core.SqlNull(), 
                            Selmerel.Core.SqlBinaryOperatorType.Is);

                        var expr3 = new Selmerel.Core.SqlBinaryOperator(expr1, expr2, Selmerel.Core.SqlBinaryOperatorType.Or){ EncloseInParentheses = true };

                        where.AddExpression(expr3, Selmerel.Core.SqlBinaryOperatorType.And);
                    }

                    break;
                }
                case DimLookupCurrentRowIdentification.ActiveRowFlag:
                {
                    // add the "active-flag" where condition
                    var rowField = layout.DbFields.FirstOrDefault(item =>
                        item.ScdFieldType == ScdFieldType.WhetherActive);

                    // The active flag is compared with its ActiveValue directly, so no marker or
                    // command parameter is used for it.
                    if (rowField != null)
                    {
                        where.AddBinaryExpression(new Selmerel.Core.SqlColumn(rowField.ColumnName, tableAlias), rowField.ActiveValue,
                            Selmerel.Core.SqlBinaryOperatorType.Equal);
                    }

                    break;
                }
            }

            return DbInfo.GenerateSql(where.Expression);
        }
    }
}

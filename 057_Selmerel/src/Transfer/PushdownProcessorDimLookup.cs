/*
 * Pushes a dimension lookup into SQL. Date and time dimensions need no join: the input Date
 * expression is formatted by the provider, converted from string to integer and added as the Key
 * element. Other dimensions join the dimension table on its business keys. When the layout has
 * versioning fields, the join is limited to one current row per key (by max effective date, min
 * expiration date, a date range, max version or an active flag), and the surrogate key is output.
 * Pushdown works on the chain's start expressions and removes the action. PushdownDetached uses
 * the passed argument expressions instead and returns the output expression.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[PushdownProcessor("DBLookup2")]
	internal class PushdownProcessorDimLookup : PushdownSingleProcessorBase
	{
		private readonly DataflowItemDataDimLookup Lookup;

		private const string STR_Date = "Date";
		private const string STR_Key = "Key";
		/// <summary>
		/// Alias of the correlated subquery built by AddMinMaxQuery, whose columns are compared
		/// with TableAlias columns.
		/// </summary>
		private const string MaxAlias = "MM";
		private const string MAX = "MAX";
		private const string MIN = "MIN";

		public PushdownProcessorDimLookup(DataflowChainItemBase chainItem, PushdownContext context,
			bool isDetached) :
			base(chainItem, context, isDetached)
		{
			Lookup = (DataflowItemDataDimLookup) chainItem.Action.ItemData;
		}

		public override bool CanPushdown =>
			CommonPushdownMethods.IsDatabaseInstanceSame(PrecedingSource, ChainItem.Action);

		/// <summary>
		/// Detached calls append PushdownCallCount, e.g. "Cust" at count 2 gives "Cust2", so each
		/// detached join gets its own alias.
		/// </summary>
		private string TableAlias => IsDetached ? Lookup.Name + PushdownCallCount : Lookup.Name;

		private DbLayout DbLayout => (DbLayout) (ChainItem.Action.ItemData as DataflowItemDataDimLookup)?.Layout;

		/// <summary>
		/// The order of this sequence fixes the order of join keys and how they pair with args in
		/// AddJoinKeys.
		/// </summary>
		private IEnumerable<DbLayoutField> BusinessKeys =>
			DbLayout.DbFields.Where(dbLayoutField => dbLayoutField.ScdFieldType == ScdFieldType.BusinessKey);

		
		/// <summary>
		/// EffectiveDate, ExpirationDate and Version each yield null when the layout has no field
		/// of that SCD type.
		/// </summary>
		private DbLayoutField EffectiveDate =>
			Lookup.Layout.Fields.Cast<DbLayoutField>().FirstOrDefault(item => item.ScdFieldType == ScdFieldType.EffectiveDate);

		private DbLayoutField ExpirationDate =>
			Lookup.Layout.Fields.Cast<DbLayoutField>().FirstOrDefault(item => item.ScdFieldType == ScdFieldType.ExpirationDate);
		
		private DbLayoutField Version =>
			Lookup.Layout.Fields.Cast<DbLayoutField>().FirstOrDefault(item => item.ScdFieldType == ScdFieldType.VersionNumber);

		/// <summary>
		/// Current-row filtering is added only when some field is SCD2 or SCD6 current.
		/// </summary>
		private bool HasAnyVersioningFields => DbLayout.DbFields.Any(item=>item.ScdFieldType == ScdFieldType.Scd2 || item.ScdFieldType == ScdFieldType.Scd6Current);

		/// <summary>
		/// A new copy on each read, whose Database falls back to the connection's database when the
		/// table info leaves it null.
		/// </summary>
		private TableInfo TableInfo => new TableInfo(Lookup.TableInfo) {Database = Lookup.TableInfo.Database ?? Lookup.DbInfo.Database};

		/// <summary>
		/// First throws InvalidOperationException when the layout has no surrogate key field.
		/// </summary>
		private DbLayoutField SurrogateKey => Lookup.Layout.Fields.Cast<DbLayoutField>()
			.First(dbLayoutField => dbLayoutField.ScdFieldType == ScdFieldType.SurrogateKey);

		protected override bool Pushdown()
		{
			if (IsDateDimension())
			{
				AddDateLookupExpression();
			}

			else if (IsTimeDimension())
			{
				AddTimeLookupExpression();
			}
			else
			{
				AddLookupJoin();
				AddLookupOutputElements();
			}

			// The action is removed only after its elements have been added to the preceding
			// query.
			RemoveAction(ChainItem.Name);

			return true;
		}
		
		protected override SqlExpression PushdownDetached(SqlExpression[] args)
		{
			// args[0] is the date expression; unlike AddExpression, no string-to-integer Convert
			// is applied to the result.
			if (IsDateDimension()){
				return Provider.PushdownInfo.DateToyyyymmdd(args[0]);
			}
			
			if (IsTimeDimension()){
				return Provider.PushdownInfo.TimeTohhmmss(args[0]);
			}
			
			// The args take the place of the start expressions as join-key left sides, in
			// business-key order.
			AddLookupJoin(args);

			return CreateOutputElement();
		}

		private void AddTimeLookupExpression()
		{
			var startExpression = PdActionInfo.GetStartExpression($"{ChainItem.Name}.{STR_Date}");
			var expression = Provider.PushdownInfo.TimeTohhmmss(startExpression);

			AddExpression(expression);
		}

		private bool IsTimeDimension() => ChainItem.Action.ItemData is DataModelItemDataTimeDimension;

		private void AddDateLookupExpression()
		{
			var startExpression = PdActionInfo.GetStartExpression($"{ChainItem.Name}.{STR_Date}");
			var expression = Provider.PushdownInfo.DateToyyyymmdd(startExpression);

			AddExpression(expression);
		}

		private void AddExpression(SqlExpression expression)
		{
			// The formatted string is converted to an integer and stored as "<TableAlias>.Key".
			expression = Provider.PushdownInfo.Convert(expression, DataType.String, DataType.Integer);

			var key = $"{TableAlias}.{STR_Key}";
			var lookup = (DataflowItemDataDimLookup) ChainItem.Action.ItemData;

			// First throws if the layout has no field named "Key".
			var outputField = lookup.Layout.Fields.Cast<DbLayoutField>().First(item => item.Name == STR_Key);
			PdActionInfo.AddElementAndRerouteMaps(key, outputField, expression, false);
		}

		private bool IsDateDimension() => ChainItem.Action.ItemData is DataModelItemDataDateDimension;

		private void AddLookupJoin(SqlExpression[] args = null)
		{
			AddLookupJoinImp(args);
		}

		void AddJoinKeys(SqlExpression[] args,SqlJoinBase join)
		{
			// argIndex is captured by the lambda and advances as the foreach pulls each key, so
			// the i-th business key pairs with args[i]; args needs at least as many items as there
			// are business keys.
			int argIndex = 0;

			foreach (var joinKey in BusinessKeys.Select(field =>
			         {
				         if (args != null)
				         {
					         return BuildJoinKey(field, args[argIndex++]);
				         }
				         
				         return BuildJoinKey(field);
			         }))
			{
				join.JoinKeys.Add(joinKey);
			}
		}

		private SqlJoinKey BuildJoinKey(DbLayoutField field)
		{
			var startElement = PdActionInfo.GetStartExpression($"{ChainItem.Name}.{field.Name}");

			return BuildJoinKey(field, startElement);
		}


		/// <summary>
		/// The left side is the incoming expression, and the right side is the dimension column
		/// under TableAlias.
		/// </summary>
		private SqlJoinKey BuildJoinKey(DbLayoutField field, SqlExpression startElement)
		{
			return new SqlJoinKey()
			{
				Left = startElement, 
				Right = new SqlColumn()
				{
					TableAlias = TableAlias, 
					Name = field.ColumnName,
				}
			};
		}
		
		private void AddLookupJoinImp(SqlExpression[] args = null)
		{
			var tableInfo = TableInfo;

			// Current-row filters go into this query's Where, while the join itself is added to
			// PdActionInfo.CurrentQuery.
			var query = PdActionInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name);

			// Only the ActiveRowFlag case sets this; for every other case it stays null and no
			// extra filter is added.
			SqlExpression condition = null;

			var join = CreateLookupJoion(ChainItem.Name, tableInfo, TableAlias);

			AddJoinKeys(args, join);
			
			PdActionInfo.CurrentQuery.AddJoin(join);

			if (HasAnyVersioningFields)
			{
				AddCurrentRowCondition();
			}

			void AddCurrentRowCondition()
			{
				switch (Lookup.CurrentRowIdentificationType)
				{
					case DimLookupCurrentRowIdentification.EffectiveDate:
						AddEffectiveDateMaxQuery(query);
						break;
					case DimLookupCurrentRowIdentification.ExpirationDate:
						AddExpirationDateMinQuery(query);
						break;
					// Range checks go into the join when both join keys can be built; otherwise
					// they fall back to WHERE conditions that use the current date when no fact
					// date exists.
					case DimLookupCurrentRowIdentification.EffectiveExpiryDateRange:
						var joinKeys = GetEffectiveExpirationJoinKeys();

						if (joinKeys != null)
						{
							join.JoinKeys.AddRange(joinKeys);
						}
						else
						{
							AddEffectiveDateCondition(query);
							AddExpirationDateCondition(query);
						}

						break;
					case DimLookupCurrentRowIdentification.VersionNumber:
						AddVersionMaxQuery(query);
						break;
					case DimLookupCurrentRowIdentification.ActiveRowFlag:
						condition = GetActivetRowFlagCondition();
						break;
					case DimLookupCurrentRowIdentification.None:
					default:
						break;
				}

				if (condition != null)
				{
					query.Where.AddExpression(condition, SqlBinaryOperatorType.And);
				}
			}
		}

		

		/// <summary>
		/// Returns effective date &lt;= fact date and expiration date &gt;= fact date as two join
		/// keys, or null if either SCD field, the $FactDate input or its start element is missing.
		/// </summary>
		private SqlJoinKey[] GetEffectiveExpirationJoinKeys()
		{
			var effectiveDate = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.EffectiveDate);

			if (effectiveDate == null)
			{
				return null;
			}
			
			var effectiveDailesJoinKey = GetJoinKey(effectiveDate,SqlBinaryOperatorType.LessThanOrEqual, ChainItem.Name, ChainItem.Name);

			if (effectiveDailesJoinKey == null)
			{
				return null;
			}
			
			var expireDateField = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.ExpirationDate);
			
			if (expireDateField == null)
			{
				return null;
			}
			
			var expirationDatesJoinKey = GetJoinKey(expireDateField,SqlBinaryOperatorType.GreaterThanEqual, ChainItem.Name, ChainItem.Name);

			if (expirationDatesJoinKey == null)
			{
				return null;
			}
			return new[] {effectiveDailesJoinKey, expirationDatesJoinKey};

		}

		/// <summary>
		/// Compares the active-flag column with its ActiveValue, typed as the field's data type;
		/// returns null when the field or its value is missing, which leaves the rows unfiltered.
		/// </summary>
		private SqlExpression GetActivetRowFlagCondition()
		{
			var activeFlagField = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.WhetherActive);
						
			if (activeFlagField?.ActiveValue == null)
			{
				return null;
			}

			return new SqlBinaryOperator
			{
				Left = new SqlColumn
				{
					Name = activeFlagField.Name,
					TableAlias = ChainItem.Name
				},
				Right = new SqlConstant(activeFlagField.ActiveValue, activeFlagField.DataType),
				Operator = SqlBinaryOperatorType.Equal
			};
		}

		private void AddEffectiveDateCondition(SqlQuery query)
		{
			var date = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.EffectiveDate);

			if (date == null)
			{
				return;
			}

			// With the default null check, a nullable column yields "(col IS NULL OR col <=
			// factDate)".
			var lookupExpression = GetCondition(date, SqlBinaryOperatorType.LessThanOrEqual, ChainItem.Name, ChainItem.Name);

			if (lookupExpression != null)
			{
				query.Where.AddExpression(lookupExpression, SqlBinaryOperatorType.And);
			}
		}

		private void AddExpirationDateCondition(SqlQuery query)
		{
			var date = DbLayout.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.ExpirationDate);

			if (date == null)
			{
				return;
			}

			var lookupExpression = GetCondition(date, SqlBinaryOperatorType.GreaterThanEqual, ChainItem.Name, ChainItem.Name);

			if (lookupExpression != null)
			{
				query.Where.AddExpression(lookupExpression, SqlBinaryOperatorType.And);
			}
		}

		private void AddEffectiveDateMaxQuery(SqlQuery parentQuery)
		{
			// The condition is on MM, so MAX considers only rows whose effective date is not later
			// than the fact date or the current date.
			var condition = GetCondition(EffectiveDate, SqlBinaryOperatorType.LessThanOrEqual, ChainItem.Name, MaxAlias, addNullCheck: false);
			AddMinMaxQuery(parentQuery, EffectiveDate, MAX, condition);
		}

		private void AddExpirationDateMinQuery(SqlQuery parentQuery)
		{
			var condition = GetCondition(ExpirationDate, SqlBinaryOperatorType.GreaterThanEqual, ChainItem.Name, MaxAlias, addNullCheck: false);
			AddMinMaxQuery(parentQuery, ExpirationDate, MIN, condition);
		}

		private void AddVersionMaxQuery(SqlQuery parentQuery)
		{
			AddMinMaxQuery(parentQuery, Version, MAX);
		}

		/// <summary>
		/// The subquery has the form SELECT fn(field) FROM table MM WHERE MM.key =
		/// &lt;TableAlias&gt;.key [AND condition], and the parent keeps only the row whose field
		/// equals that value. E.g. rows with effective dates 1, 5 and 9 for one key under MAX give
		/// 9.
		/// </summary>
		private void AddMinMaxQuery(SqlQuery parentQuery, DbLayoutField field, string functionName, SqlExpression condition = null)
		{
			var childQuery = new SqlQuery(TableInfo, TableAlias){Topn = new SqlTopn(1)};

			var surroggateKey = SurrogateKey;

			childQuery.Select.AddColumn(surroggateKey.ColumnName, TableAlias);

			var topQuery = new SqlQuery(TableInfo, MaxAlias);

			topQuery.Select.AddColumn(new SqlFunction(functionName, new SqlColumn(field.ColumnName)));

			foreach (var businessKey in BusinessKeys)
			{
				// One equality per business key correlates the subquery with the outer dimension
				// row.
				topQuery.Where.AddBinaryExpression(new SqlColumn(businessKey.ColumnName, TableAlias),
					new SqlColumn(businessKey.ColumnName, MaxAlias), SqlBinaryOperatorType.Equal);
			}
			
			if (condition != null)
			{
				topQuery.Where.AddExpression(condition, SqlBinaryOperatorType.And);
			}
			
			parentQuery.Where.AddBinaryExpression(new SqlColumn(field.ColumnName, TableAlias),
				new SqlParantheses(topQuery), SqlBinaryOperatorType.Equal);
		}

		private SqlJoinKey GetJoinKey(DbLayoutField date, SqlBinaryOperatorType operatorType, string aliasName, string compareAlias)
		{
			var eventDateField =
				Lookup.InputFields.Cast<DbLayoutField>().FirstOrDefault(item => item.Name == "$FactDate");

			if (eventDateField == null)
				return null;

			var dateColumnName = aliasName + "." + eventDateField.Name;

			// GetStartElement with false is checked first, so a missing start element gives null
			// instead of calling GetStartExpression.
			var startExpression = PdActionInfo.GetStartElement(dateColumnName, false) != null
				? PdActionInfo.GetStartExpression(dateColumnName)
				: null;

			if (startExpression == null)
			{
				return null;
			}

			var leftColumn = new SqlColumn
			{
				Name = date.ColumnName,
				TableAlias = compareAlias
			};
			
			var joinKey = new SqlJoinKey
			{
				Left = leftColumn,
				Right = startExpression,
				JoinOperator = operatorType
			};

			return joinKey;
		}
		
		private SqlExpression GetCondition(DbLayoutField date, SqlBinaryOperatorType operatorType, string aliasName, string compareAlias,
			bool addNullCheck = true)
		{
			var eventDateField = Lookup.InputFields.Cast<DbLayoutField>().FirstOrDefault(item => item.Name == "$FactDate");

			SqlExpression operatorRightExpression = null;

			if (eventDateField != null)
			{
				string dateColumnName = aliasName + "." + eventDateField.Name;

				if (PdActionInfo.GetStartElement(dateColumnName, false) != null)
				{
					operatorRightExpression = PdActionInfo.GetStartExpression(dateColumnName);
				}
			}

			// With no $FactDate start expression, the comparison uses the provider's current-date
			// function.
			if (operatorRightExpression == null)
			{
				operatorRightExpression = new SqlSnippetExpression(Provider.CurrentDateFunction);
			}

			var leftColumn = new SqlColumn
			{
				Name = date.ColumnName,
				TableAlias = compareAlias
			};
			
			var conditionExpression = new SqlBinaryOperator
			{
				Left = leftColumn,
				Right = operatorRightExpression,
				Operator = operatorType
			};

			// Null dates pass as well, so a nullable expiration column lets rows with no end date
			// match.
			if (addNullCheck && date.AllowsNull)
			{
				var undefinedCheck = new SqlBinaryOperator
				{
					Left = leftColumn,
					Operator = SqlBinaryOperatorType.Is,
					Right = new SqlNull()
				};

				var combinedCheck = new SqlBinaryOperator
				{
					Left = undefinedCheck,
					Operator = SqlBinaryOperatorType.Or,
					Right = conditionExpression
				};

				return new SqlParantheses(combinedCheck);
			}

			return conditionExpression;
		}


		/// <summary>
		/// The unmapped default may already wrap the column; a DefaultValue that converts to int
		/// adds an outer COALESCE, e.g. "-1" gives COALESCE(expr, -1).
		/// </summary>
		private void AddLookupOutputElements()
		{
			var surrogateKey = SurrogateKey;
			var surrogateKeyElement = $"{TableAlias}.{surrogateKey.Name}";

			var surrogateKeySqlColumn = GetOutputElementExpression(surrogateKey);

			// Set not found value to default if has one
			if (!string.IsNullOrWhiteSpace(SurrogateKey.DefaultValue) &&
			    ValueConverter.TryConvertIncomingData(surrogateKey.DefaultValue, typeof(int), out object notFoundValue))
			{
				surrogateKeySqlColumn = new SqlFunction(
					"COALESCE", 
					surrogateKeySqlColumn, 
					new SqlConstant(notFoundValue, DataType.Integer)
				);
			}
			
			PdActionInfo.AddElementAndRerouteMaps(surrogateKeyElement, surrogateKey, surrogateKeySqlColumn, false);
		}

		private SqlExpression GetOutputElementExpression(DbLayoutField field)
		{
			SqlExpression surrogateKeySqlColumn = new SqlColumn()
			{
				Name = field.ColumnName, 
				TableAlias = TableAlias
			};
			
			// Applied only when the option is SetToDefault and a non-blank default exists; the
			// constant takes the field's data type.
			if (Lookup.UnmappedValueOption == UnmappedValueOption.SetToDefault &&
			    !string.IsNullOrWhiteSpace(Lookup.UnmappedValueDefault))
			{
				var unmappedValueConstant = new SqlConstant(Lookup.UnmappedValueDefault, field.DataType);
				
				surrogateKeySqlColumn = Provider.PushdownInfo.BuildCoalesce(surrogateKeySqlColumn, unmappedValueConstant);
			}

			return surrogateKeySqlColumn;
		}

		private SqlExpression CreateOutputElement()
		{
			// Returns on the first surrogate key field, or SqlNull when there is none.
			foreach (var surrogateKey in Lookup.Layout.Fields.Cast<DbLayoutField>()
				.Where(field => field.ScdFieldType == ScdFieldType.SurrogateKey))
			{
				var surrogateKeyElement = $"{TableAlias}.{surrogateKey.Name}";

				var surrogateKeySqlColumn = GetOutputElementExpression(surrogateKey);
					
				return PdActionInfo.CreateAndAddPushdownElement(surrogateKeyElement, surrogateKey, surrogateKeySqlColumn).Expression;
			}

			return new SqlNull();
		}
	}
}
